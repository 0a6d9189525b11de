/*
 * A serializable parameterless UnityEvent, so each choice's responses can be wired in the
 * Inspector.
 */
using UnityEngine.Events;

[System.Serializable]
public class ChoiceInternalEvent : UnityEvent
{
}
