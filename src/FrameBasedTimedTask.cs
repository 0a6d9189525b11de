/*
 * Calls a callback on a frame schedule made of series, each holding a fixed number of levels; the
 * callback receives the current level number, starting at 1. Init arms the task and returns its
 * id, then Tick advances it with a frame counter. It stops itself by clearing IsRunning and the
 * callback after the last series or when the callback's target is null, and RemoveTask stops it
 * early.
 */
using UnityEngine;
using UnityEngine.Events;

public class FrameBasedTimedTask
{
    public int TaskID;
    public bool IsRunning = false;
    public UnityAction<int> SelfUnityAction;
    
    private int _allSeriesCount;
    private int _perSeriesBaseInterval;
    private int _perSeriesOffsetFrame;
    private int _levelPerSeries;
    private int _perLevelBaseInterval;
    private int _perLevelOffsetFrame;
    private int _nextLevelOccurFrame;

    private int currentLevel;
    private int currentSeries;
    
    
    public FrameBasedTimedTask(int taskId)
    {
        TaskID = taskId;
    }
    
    public int Init(UnityAction<int> callback, 
        int currentFrame,
        int allSeriesCount, 
        int perSeriesBaseInterval,
        int firstDelay = 0,
        int perSeriesOffsetFrame = 0,
        int levelPerSeries = 1,
        int perLevelBaseInterval = 0,
        int perLevelOffsetFrame = 0
        )
    {
        IsRunning = true;
        SelfUnityAction = callback;
        // Times are kept as thresholds: the first call happens on the first tick whose frame
        // exceeds currentFrame + firstDelay.
        _nextLevelOccurFrame = currentFrame + firstDelay;
        _allSeriesCount = allSeriesCount;
        
        _perSeriesBaseInterval = perSeriesBaseInterval;
        _perSeriesOffsetFrame = perSeriesOffsetFrame;
        
        _levelPerSeries = levelPerSeries;
        _perLevelBaseInterval = perLevelBaseInterval;
        _perLevelOffsetFrame = perLevelOffsetFrame;

        
        currentLevel = 1;
        currentSeries = 1;

        return TaskID;
    }
    
    


    public void Tick(int currentFrameCount)
    {
        // At most one level fires per Tick, and the next threshold grows from the old threshold
        // rather than the tick's frame, so a late tick does not shift later levels.
        if (currentFrameCount > _nextLevelOccurFrame)
        {
            if (SelfUnityAction.Target == null) //这一条判断用来确认target是否也被Destroy了。虽然判断不是很可靠
            {
                IsRunning = false;
                SelfUnityAction = null;
                return;
            }
            
            SelfUnityAction.Invoke(currentLevel);
            
            
            

            currentLevel++;
            if (currentLevel > _levelPerSeries)
            {
                currentLevel = 1;
                currentSeries++;

                if (_allSeriesCount == -1)
                {
                    Debug.LogError("添加有误，-1的应该是UpdateTask");
                    return;
                }

                if (currentSeries > _allSeriesCount)
                {
                    IsRunning = false;
                    SelfUnityAction = null;
                    return;
                }
                // The subtracted term is the sum of the level gaps just used, (L-1)(2b+(L-2)o)/2
                // with L levels per series, level base b and level offset o; it is always an exact
                // integer. Each series therefore begins perSeriesBaseInterval + (n-2) *
                // perSeriesOffsetFrame after the previous series' first level. Example: start 100,
                // L 3, b 5, o 2, series base 30 give thresholds 100, 105, 112, then 112 + 30 - 12
                // = 130.
                _nextLevelOccurFrame +=
                    _perSeriesBaseInterval 
                    + (currentSeries - 2) * _perSeriesOffsetFrame
                    
                    - (_perLevelBaseInterval
                       + (_perLevelBaseInterval + (_levelPerSeries - 2) * _perLevelOffsetFrame))
                    * (_levelPerSeries - 1) / 2
                    ;
            }
            else
            {
                // The gap before level k is perLevelBaseInterval + (k-2) * perLevelOffsetFrame, so
                // gaps grow by the offset each level.
                _nextLevelOccurFrame += _perLevelBaseInterval + (currentLevel - 2) * _perLevelOffsetFrame;
            }
        }
    }


    public void RemoveTask()
    {
        IsRunning = false;
        SelfUnityAction = null;
    }
}
