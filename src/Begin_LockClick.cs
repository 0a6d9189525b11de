/*
 * Receives Unity's mouse-down message for this object's collider and runs no code.
 */
using UnityEngine;

public class Begin_LockClick : MonoBehaviour
{
    private void OnMouseDown()
    {
        
    }
}
