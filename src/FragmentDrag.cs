/*
 * Lets the player drag a puzzle fragment with the mouse and locks it as soon as it comes near its
 * parent, which acts as its target slot. Locking reports to the event that an EpisodeHelper
 * supplies through InitialByEpisodeHelper.
 */
using UnityEngine;
using UnityEngine.Events;

//拖拽脚本
public class FragmentDrag : MonoBehaviour
{
    private bool _normalDrag = true;
    private bool mouseDragging = false;
    private float mouseDistance;
    private Vector3 offsetPos;
    private Collider2D collider2D;
    /// <summary>
    /// Static, so every fragment shares one camera lookup.
    /// </summary>
    private static Camera _mainCamera;
    private SpriteRenderer spriterenderer;
    private Transform finishPos;
    public bool isFinish = false;
     
    OnCertainFragmentFinishedEvent _onCertainFragmentFinishedEventReference;

    // Use this for initialization
    void Start()
    {
        spriterenderer = this.gameObject.GetComponent<SpriteRenderer>();
        finishPos = this.gameObject.transform.parent.transform;
        collider2D = this.GetComponent<PolygonCollider2D>();
        if (_mainCamera == null)
        {
            _mainCamera = Camera.main;
        }
    }

    public void InitialByEpisodeHelper(OnCertainFragmentFinishedEvent onCertainFragmentFinishedEvent)
    {
        _onCertainFragmentFinishedEventReference = onCertainFragmentFinishedEvent;
    }
 
    /// <summary>
    /// Switches this fragment to the mode that puts its center on the cursor with no grab offset,
    /// then starts a drag as if clicked.
    /// </summary>
    public void ManualMouseDown()
    {
        _normalDrag = false;
        OnMouseDown();
    }

    void OnMouseDown()
    {
        if (_mainCamera == null)
        {
            _mainCamera = Camera.main;
        }
        Debug.Log("MouseDown    " + this.name);
        // The offset keeps the grab point under the cursor during a normal drag; mouseDistance
        // stays at its default 0, so GetPoint yields the ray origin.
        mouseDragging = true;
        // 屏幕坐标转换为3d世界坐标.
        offsetPos = this.transform.position - _mainCamera.ScreenPointToRay(Input.mousePosition).GetPoint(mouseDistance);
    }

    void OnMouseUp()
    {
        Debug.Log("MouseUp  " + this.name);
        mouseDragging = false;
    }

    // Update is called once per frame
    void Update()
    {
        // A locked fragment no longer moves or rechecks.
        if (isFinish)
            return;

        if (mouseDragging)
        {
            if (_normalDrag)
            {
                Ray ray = _mainCamera.ScreenPointToRay(Input.mousePosition);
                Vector3 pos = ray.GetPoint(mouseDistance);
                this.transform.position = pos + offsetPos;
            }
            else
            {
                Vector3 target = _mainCamera.ScreenToWorldPoint(Input.mousePosition); 
                // Keeps the fragment's own depth, since the converted screen point carries the
                // camera's z.
                target.z = this.transform.position.z; 
                this.transform.position = target;
            }
        }
 
        // Runs every frame, dragged or not, so a fragment that starts inside the zone locks on its
        // first Update.
        IsFinish();
    }
   

    //判断是否拼图完成
    void IsFinish()
    {
        // The zone is an open square of half-width 1 around the parent in local units: (0.8, -0.5)
        // locks, (1, 0) does not. Locking snaps to the exact center, disables the collider so
        // mouse events stop, and drops the sorting order by one.
        if (this.transform.localPosition.x > -1f
          && this.transform.localPosition.x < 1f
          && this.transform.localPosition.y > -1f
          && this.transform.localPosition.y < 1f
          )
        {
            this.collider2D.enabled = false;
            isFinish = true;
            this.transform.localPosition = Vector3.zero;
            spriterenderer.sortingOrder -= 1;

            // Needs InitialByEpisodeHelper to have run first; the EpisodeHelper does that in its
            // Awake.
            _onCertainFragmentFinishedEventReference.Invoke();
        }
    }
}
