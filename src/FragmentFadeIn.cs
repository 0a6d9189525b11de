/*
 * Fades a sprite in from fully transparent white by raising alpha 0.02 per update task until it
 * reaches 0.99, about fifty ticks. The method also activates the object and its parent.
 */
using UnityEngine;
using UnityEngine.Events;

public class FragmentFadeIn : MonoBehaviour
{
    private SpriteRenderer _spriteRenderer;

    private static readonly Color startColor = new Color(1f,1f,1f,0f);
    
    private Color _srColor;

    public void ActiveAndFadeIn()
    {
        // Each call restarts the fade from alpha 0.
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _srColor = startColor;
        _spriteRenderer.color = startColor;
        gameObject.transform.parent.gameObject.SetActive(true);
        gameObject.SetActive(true);
        GameManager.TimedTaskManagerInstance.AddUpdateTask((arg0) =>
        {
            _srColor.a += 0.02f;
            _spriteRenderer.color = _srColor;
        }, () =>
        {
            // The fade continues while alpha is below 0.99.
            return _spriteRenderer.color.a < 0.99f;
        }, 0);
    }
}
