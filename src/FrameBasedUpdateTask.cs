/*
 * Repeats a callback on the same series-and-level frame schedule as FrameBasedTimedTask, but with
 * no series limit. It runs until a continue condition returns false or either delegate's target is
 * null, after which IsRunning is false and both delegates are cleared. Init arms it, and Tick,
 * given a frame counter, fires at most one level per call, checking the condition just before each
 * callback.
 */
using UnityEngine;
using UnityEngine.Events;

public class FrameBasedUpdateTask
{
    public delegate bool ContinueCondition(); //条件检查函数，只有true的时候才会正常执行下去

    public bool IsRunning = false;
    public UnityAction<int> SelfUnityAction;
    private ContinueCondition _selfContinueConditionDelegate;

    private int _perSeriesBaseInterval;
    private int _perSeriesOffsetFrame;
    private int _levelPerSeries;
    private int _perLevelBaseInterval;
    private int _perLevelOffsetFrame;
    private int _nextLevelOccurFrame;

    private int currentLevel;
    private int currentSeries;

    
    public void Init(UnityAction<int> callback,
        ContinueCondition continueCondition,
        int currentFrame, 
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
        _selfContinueConditionDelegate = continueCondition;
        
        _nextLevelOccurFrame = currentFrame + firstDelay;
        
        _perSeriesBaseInterval = perSeriesBaseInterval;
        _perSeriesOffsetFrame = perSeriesOffsetFrame;
        _levelPerSeries = levelPerSeries;
        _perLevelBaseInterval = perLevelBaseInterval;
        _perLevelOffsetFrame = perLevelOffsetFrame;

        
        currentLevel = 1;
        currentSeries = 1;
    }
    
    


    public void Tick(int currentFrameCount)
    {
        // Nothing runs, not even the condition, until the frame passes the threshold.
        if (currentFrameCount > _nextLevelOccurFrame)
        {
            if (_selfContinueConditionDelegate.Target == null)
            {
                IsRunning = false;
                SelfUnityAction = null;
                _selfContinueConditionDelegate = null;
                return;
            }
            // A false condition stops the task before the callback, so the callback never sees a
            // level whose condition failed.
            if (!_selfContinueConditionDelegate.Invoke())
            {
                IsRunning = false;
                SelfUnityAction = null;
                _selfContinueConditionDelegate = null;
                return;
            }
            if (SelfUnityAction.Target == null) 
            {
                IsRunning = false;
                SelfUnityAction = null;
                _selfContinueConditionDelegate = null;
                return;
            }

            SelfUnityAction.Invoke(currentLevel);

            
            currentLevel++;
            if (currentLevel > _levelPerSeries)
            {
                currentLevel = 1;
                currentSeries++;
                
                // Subtracting the summed level gaps makes each series start perSeriesBaseInterval
                // + (n-2) * perSeriesOffsetFrame after the first level of the series before. With
                // one level per series the subtracted term is zero, so each call simply follows
                // the last by that series gap.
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
                // Example: level base 4 and level offset 3 put level 2 four frames after level 1,
                // and level 3 another seven after that.
                _nextLevelOccurFrame += _perLevelBaseInterval + (currentLevel - 2) * _perLevelOffsetFrame;
            }
        }
    }
}
