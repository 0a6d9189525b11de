/*
 * A parameterless UnityEvent that Car invokes when it snaps into its slot.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnCertainFragmentFinishedEvent : UnityEvent
{
    
}
