/*
 * Destroys any object that hits this 2D collider when that object's collider carries the
 * ExplosionFragment tag.
 */
using UnityEngine;

public class ExplosionUtility : MonoBehaviour
{
    const string _ExplosionFragmentTagStr = "ExplosionFragment";

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.collider.CompareTag(_ExplosionFragmentTagStr))
        {
            Destroy(other.gameObject);
        }
    }
}
