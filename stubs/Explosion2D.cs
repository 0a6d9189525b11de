// Stand-in for the 2D explosion asset that ChoiceItemSO.FakeFragment calls, written from that caller:
// explode() breaks the object into pieces tagged ExplosionFragment in its place, and
// doExplosion(position) throws the pieces near that position away from it (then they fall).
using System.Collections;
using UnityEngine;

public class Explodable : MonoBehaviour
{
    public void explode()
    {
        var sprite = GetComponent<SpriteRenderer>();
        for (var i = 0; i < 4; i++)
        {
            var piece = new GameObject(name + " piece " + i) { tag = "ExplosionFragment" };
            piece.transform.position = transform.position + new Vector3(i % 2 == 0 ? -0.25f : 0.25f, i < 2 ? -0.25f : 0.25f);
            piece.AddComponent<SpriteRenderer>().sprite = sprite ? sprite.sprite : null;
            piece.AddComponent<PolygonCollider2D>().size = new Vector2(0.5f, 0.5f);
        }
        gameObject.SetActive(false);
    }
}

public class ExplosionForce : MonoBehaviour
{
    public float force = 4;
    public float radius = 3;
    public float gravity = 9.8f;

    public void doExplosion(Vector3 position)
    {
        foreach (var piece in GameObject.FindGameObjectsWithTag("ExplosionFragment"))
        {
            var away = piece.transform.position - position;
            if (away.magnitude <= radius) StartCoroutine(Fly(piece, away.normalized * force));
        }
    }

    IEnumerator Fly(GameObject piece, Vector3 velocity)
    {
        for (var t = 0f; piece && t < 5; t += Time.deltaTime)
        {
            velocity.y -= gravity * Time.deltaTime;
            piece.transform.position += velocity * Time.deltaTime;
            yield return null;
        }
    }
}
