/*
 * Makes a sprite draggable with the mouse until its local position lies strictly within 3 units of
 * its parent's origin on both axes. It then snaps to the parent, runs the callback given by
 * InitialByEpisodeHelper and destroys itself. The normal drag keeps the grab offset along a camera
 * ray; after ManualMouseDown the key centres on the cursor instead.
 */
using UnityEngine;

public class Begin_Key : MonoBehaviour
{
    private Collider2D collider2D;

    private Transform finishPos;

    public bool isFinish = false;

    // 鼠标偏移点
    private Vector3 offsetPos;

    // 记录世界坐标与屏幕坐标Z轴偏移
    private float mouseDistance;

    private bool mouseDragging = false;
    private bool _normalDrag = true;
    private static Camera _mainCamera;

    private SpriteRenderer spriterenderer;

    private void Update()
    {
        if (isFinish)
        {
            return;
        }
        
        if (mouseDragging)
        {
            if (_normalDrag)
            {
                var rayMouse = _mainCamera.ScreenPointToRay(Input.mousePosition);
                // mouseDistance is never assigned in this class, so it stays 0 and GetPoint
                // returns the ray's origin.
                var newPos = rayMouse.GetPoint(mouseDistance);
                transform.position = newPos + offsetPos;
            }
            else
            {
                var vector3 = _mainCamera.ScreenToWorldPoint(Input.mousePosition);
                vector3.z = transform.position.z;
                transform.position = vector3;
            }
        }

        // Runs every frame even when not dragging, so a key moved into range by other code also
        // finishes.
        IsFinish();
    }


    void Start()
    {
        spriterenderer = gameObject.GetComponent<SpriteRenderer>();
        finishPos = gameObject.transform.parent.transform;
        collider2D = GetComponent<PolygonCollider2D>();

        if (!_mainCamera)
        {
            _mainCamera = Camera.main;
        }
    }

    UnityEngine.Events.UnityAction _selfCallback;
    public void InitialByEpisodeHelper(UnityEngine.Events.UnityAction callback)
    {
        // IsFinish invokes this callback the moment the key lands, so it must be set before then.
        _selfCallback = callback;
    }



    public void ManualMouseDown()
    {
        // Switches this key to cursor-centred dragging for good; nothing sets it back to true.
        _normalDrag = false;

        OnMouseDown();
    }

    private void OnMouseDown()
    {
        if (_mainCamera == null)
        {
            _mainCamera = Camera.main;
        }

        Debug.Log("MouseDown    " + name);

        mouseDragging = true;

        // Remembers where on the sprite the cursor grabbed it, so the normal drag doesn't jump.
        offsetPos = transform.position - _mainCamera.ScreenPointToRay(Input.mousePosition).GetPoint(mouseDistance);
    }

    private void OnMouseUp()
    {
        Debug.Log("MouseUp  " + name);
        mouseDragging = false;
    }

    private void IsFinish()
    {
        // The bounds are open: for example, local (2.9, -1) finishes, but (3, 0) does not.
        if (transform.localPosition.x> -3 && transform.localPosition.x < 3 &&
            transform.localPosition.y > -3 && transform.localPosition.y < 3)
        {
            //拖到目标终点碰撞体
            collider2D.enabled = false;
            isFinish = true;
            transform.localPosition = Vector3.zero;
            spriterenderer.sortingOrder -= 1;
            _selfCallback.Invoke();
            Destroy(gameObject);
        }
    }
}
