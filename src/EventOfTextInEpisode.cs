/*
 * A serializable parameterless UnityEvent type, so its listeners can be wired in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class EventOfTextInEpisode : UnityEvent
{
}
