/*
 * Seconds-based twin of FrameBasedUpdateTask: repeats a level-numbered callback on a
 * series-and-level timeline with no series limit, for as long as its continue condition returns
 * true. Once a threshold is passed, Tick checks the condition's target, then the condition, then
 * the callback's target. Any failure sets IsRunning false and clears both delegates before the
 * callback runs.
 */
using UnityEngine;
using UnityEngine.Events;

public class SecondBasedUpdateTask
{
    public delegate bool ContinueCondition(); //条件检查函数，只有true的时候才会正常执行下去

    public int TaskID;
    public bool IsRunning = false;
    private UnityAction<int> _selfUnityAction;
    private ContinueCondition _selfContinueConditionDelegate;

    private float _perSeriesBaseInterval;
    private float _perSeriesOffsetTime;
    private int _levelPerSeries;
    private float _perLevelBaseInterval;
    private float _perLevelOffsetTime;
    private float _nextLevelOccurTime;

    private int currentLevel;
    private int currentSeries;

    
    public void Init(UnityAction<int> callback,
        ContinueCondition continueCondition,
        float currentTime, 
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
        _selfContinueConditionDelegate = continueCondition;
        
        _nextLevelOccurTime = currentTime + firstDelay;
        
        _perSeriesBaseInterval = perSeriesBaseInterval;
        _perSeriesOffsetTime = perSeriesOffsetTime;
        _levelPerSeries = levelPerSeries;
        _perLevelBaseInterval = perLevelBaseInterval;
        _perLevelOffsetTime = perLevelOffsetTime;

        
        currentLevel = 1;
        currentSeries = 1;
    }
    
    


    public void Tick(float currentTime)
    {
        if (currentTime > _nextLevelOccurTime)
        {
            // A condition whose Target is null stops the task before the condition is even called.
            if (_selfContinueConditionDelegate.Target == null)
            {
                IsRunning = false;
                _selfUnityAction = null;
                _selfContinueConditionDelegate = null;
                return;
            }
            if (!_selfContinueConditionDelegate.Invoke())
            {
                IsRunning = false;
                _selfUnityAction = null;
                _selfContinueConditionDelegate = null;
                return;
            }
            if (_selfUnityAction.Target == null) 
            {
                IsRunning = false;
                _selfUnityAction = null;
                _selfContinueConditionDelegate = null;
                return;
            }

            // The level passed runs from 1 to levelPerSeries and resets to 1 each series; the
            // series number itself is never passed.
            _selfUnityAction.Invoke(currentLevel);

            
            currentLevel++;
            if (currentLevel > _levelPerSeries)
            {
                currentLevel = 1;
                currentSeries++;
                
                // Net effect: each series starts perSeriesBaseInterval + (n-2) *
                // perSeriesOffsetTime after the previous series' first level; a base of 2 and an
                // offset of 0.5 give starts at t, t+2, t+4.5 and t+7.5.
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
                // Within a series the gaps between levels grow by perLevelOffsetTime each level,
                // starting from perLevelBaseInterval between levels 1 and 2.
                _nextLevelOccurTime += _perLevelBaseInterval + (currentLevel - 2) * _perLevelOffsetTime;
            }
        }
    }
}
