/*
 * Makes a draggable 2D piece that snaps into place once it is dragged close to its parent's
 * origin. While the mouse button is held, Update moves the car with the cursor. Leaving a
 * "Road"-tagged trigger sends the car back to StartPos and ends the drag. On reaching its slot,
 * the car invokes the event that InitialByEpisodeHelper injected.
 */
using UnityEngine;
using UnityEngine.Events;

public class Car : MonoBehaviour
{
    private Collider2D collider2D;

    private static readonly string _roadStr = "Road";

    private Transform finishPos;
    public Transform StartPos;

    public bool isFinish;

    private Vector3 offsetPos;
    private float mouseDistance;
    private bool mouseDragging;

    public GameObject Anim;
    

    /// <summary>
    /// Shared by every Car and filled from Camera.main by the first car whose Start runs.
    /// </summary>
    private static Camera _mainCamera;
    

    private OnCertainFragmentFinishedEvent _onCertainFragmentFinishedEventReference;

    // Start is called before the first frame update
    void Start()
    {
        finishPos = gameObject.transform.parent.transform;
        collider2D = GetComponent<PolygonCollider2D>();
        if (!_mainCamera)
        {
            _mainCamera = Camera.main;
        }
        
        GameManager.TimedTaskManagerInstance.AddTimeTask((arg0) =>
        {
            // Anim is hidden 2.5 seconds after Start.
            Anim.SetActive(false);
        },2.5f);
    }

    public void InitialByEpisodeHelper(OnCertainFragmentFinishedEvent onCertainFragmentFinishedEvent)
    {
        _onCertainFragmentFinishedEventReference = onCertainFragmentFinishedEvent;
    }


    void OnMouseEnter()
    {
        Debug.Log("MouseEnter    " + name);
    }
    void OnMouseExit()
    {
        Debug.Log("MouseExit   " + name);
    }
    void OnMouseDown()
    {
        Debug.Log("MouseDown    " + name);
        mouseDragging = true;
        // The offset keeps the grab point under the cursor, so the car does not jump when dragging
        // starts.
        offsetPos = transform.position - _mainCamera.ScreenPointToRay(Input.mousePosition).GetPoint(mouseDistance);
    }

    void OnMouseUp()
    {
        Debug.Log("MouseUp  " + name);
        mouseDragging = false;
    }

    void Update()
    {
        if (!isFinish)
        {
            if (mouseDragging)
            {
                Ray ray = _mainCamera.ScreenPointToRay(Input.mousePosition);
                Vector3 mpos = ray.GetPoint(mouseDistance);
                transform.position = mpos + offsetPos;
            }
            IsFinish();
        }
    }

    private void IsFinish()
    {
        // The test uses the local position against the parent, in an open square from -1 to 1 on
        // each axis: (0.5, -0.9) snaps, but (1, 0) does not.
        if(transform.localPosition.x > -1f && transform.localPosition.x < 1f && transform.localPosition.y > -1f && transform.localPosition.y < 1f)
        {
            // Disabling the collider stops further mouse events, and isFinish stops Update. The
            // event reference must be set before this point.
            collider2D.enabled = false;
            isFinish = true;
            transform.localPosition = Vector3.zero;
            _onCertainFragmentFinishedEventReference.Invoke();
        }
    }

    public void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.CompareTag(_roadStr))
        {
            mouseDragging = false;
            Debug.Log("AAA");
            this.gameObject.transform.position = StartPos.position;
        }
    }
}
