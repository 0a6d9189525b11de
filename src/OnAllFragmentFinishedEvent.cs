/*
 * A parameterless UnityEvent, marked serializable so it can appear in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class OnAllFragmentFinishedEvent : UnityEvent
{
    
}
