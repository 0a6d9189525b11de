/*
 * Seconds-based twin of FrameBasedTimedTask: calls a callback once per level, several levels per
 * series, for a set number of series, using float times compared against the elapsed time passed
 * to Tick. Init arms it and returns TaskID. It ends itself by clearing IsRunning and the callback
 * after the last series or when the callback's target is null, and RemoveTask ends it early.
 */
using UnityEngine;
using UnityEngine.Events;

public class SecondBasedTimedTask
{
    public int TaskID;
    public bool IsRunning = false;
    private UnityAction<int> _selfUnityAction;
    
    private int _allSeriesCount;
    private float _perSeriesBaseInterval;
    private float _perSeriesOffsetTime;
    private int _levelPerSeries;
    private float _perLevelBaseInterval;
    private float _perLevelOffsetTime;
    private float _nextLevelOccurTime;

    private int currentLevel;
    private int currentSeries;
    
    public SecondBasedTimedTask(int taskId)
    {
        TaskID = taskId;
    }
    
    public int Init(UnityAction<int> callback, 
        float currentTime,
        int allSeriesCount, 
        float perSeriesBaseInterval,
        float firstDelay = 0,
        float perSeriesOffsetTime = 0,
        int levelPerSeries = 1,
        float perLevelBaseInterval = 0,
        float perLevelOffsetTime = 0
    )
    {
        IsRunning = true;
        _selfUnityAction = callback;
        // The first level fires on the first Tick whose time is strictly above currentTime +
        // firstDelay, so even a zero delay waits for time to advance.
        _nextLevelOccurTime = currentTime + firstDelay;
        _allSeriesCount = allSeriesCount;
        
        _perSeriesBaseInterval = perSeriesBaseInterval;
        _perSeriesOffsetTime = perSeriesOffsetTime;
        
        _levelPerSeries = levelPerSeries;
        _perLevelBaseInterval = perLevelBaseInterval;
        _perLevelOffsetTime = perLevelOffsetTime;

        
        currentLevel = 1;
        currentSeries = 1;

        return TaskID;
    }
    
    


    public void Tick(float currentTime)
    {
        // At most one level fires per Tick; overdue levels fire on successive ticks, and
        // thresholds build on each other, so the schedule does not drift.
        if (currentTime > _nextLevelOccurTime)
        {
            
            if (_selfUnityAction.Target == null) //这一条判断用来确认target是否也被Destroy了。虽然判断不是很可靠
            {
                IsRunning = false;
                _selfUnityAction = null;
                return;
            }

            _selfUnityAction.Invoke(currentLevel);
            
            
            

            currentLevel++;
            if (currentLevel > _levelPerSeries)
            {
                currentLevel = 1;
                currentSeries++;

                if (_allSeriesCount == -1)
                {
                    Debug.LogError("添加错了，-1的应该添加到UpdateTask里面去");
                    return;
                }

                // The check happens only after a full series, so allSeriesCount N ends the task
                // after N series, and 0 behaves like 1.
                if (currentSeries > _allSeriesCount)
                {
                    IsRunning = false;
                    _selfUnityAction = null;
                    return;
                }
                // Subtracting the summed level gaps returns to the series' first-level time before
                // adding the series gap. Example: start 10, two levels per series, level base 0.5,
                // series base 3, offsets 0 give thresholds 10, 10.5, then 10.5 + 3 - 0.5 = 13.
                _nextLevelOccurTime +=
                    _perSeriesBaseInterval 
                    + (currentSeries - 2) * _perSeriesOffsetTime
                    
                    - (_perLevelBaseInterval
                       + (_perLevelBaseInterval + (_levelPerSeries - 2) * _perLevelOffsetTime))
                    * (_levelPerSeries - 1) / 2f
                    ;
            }
            else
            {
                _nextLevelOccurTime += _perLevelBaseInterval + (currentLevel - 2) * _perLevelOffsetTime;
            }
        }
    }


    public void RemoveTask()
    {
        IsRunning = false;
        _selfUnityAction = null;
    }
}
