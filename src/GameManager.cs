/*
 * Keeps one GameManager as a static instance and drives the game's clocks from its Update. It
 * counts frames and accumulates scaled time itself, then ticks the timed task manager and the
 * overall process helper with them.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

//主管理器
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    public static TimedTaskManager TimedTaskManagerInstance;
    
    private float _currentTime;
    private int _currentFrameCount;
    
    
    [System.NonSerialized]
    public GameOverallProcessHelper GameOverallProcessHelperReference;
    [System.NonSerialized]
    public AudioManager AudioManagerReference;
    
    void Awake()
    {
        // Only the first GameManager becomes Instance and makes the task manager. Later copies
        // destroy their own object and leave the queued tasks alone.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }
        TimedTaskManagerInstance = new TimedTaskManager(true);
    }


    void Start()
    {
        // Update uses this reference every frame, so it relies on Start having set it before the
        // first Update.
        GameOverallProcessHelperReference = GameOverallProcessHelper.InitialByGM();

        AudioManagerReference = AudioManager.AudioManagerInstance;
        
    }



    void Update()
    {
        _currentTime += Time.deltaTime;
        // The count starts at 1 on this object's first Update and is separate from
        // Time.frameCount, so frame-based tasks should take their start frame from this same
        // counter.
        _currentFrameCount++;
        TimedTaskManagerInstance.Tick(_currentFrameCount, _currentTime);
        GameOverallProcessHelperReference.Tick(_currentTime);
    }
}
