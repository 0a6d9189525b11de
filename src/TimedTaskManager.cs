/*
 * Schedules callbacks by scaled time, unscaled time or frame count, using pooled task objects held
 * in six lists. AddTimeTask, AddUnscaledTimeTask and AddUpdateTask reuse the first slot whose task
 * isn't running and append a new slot when all are busy. Tick, called once per frame by its owner
 * with the frame count and scaled time, advances every running task. The Add methods stamp a task
 * with the time or frame stored by the most recent Tick, so delays count from that Tick rather
 * than from the call. Timed tasks return an ID, which the Remove methods use to stop them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TimedTaskManager
{
    // 用于存储基于秒的Task
    private List<SecondBasedTimedTask> secondBasedTimedTaskList;

    // 用于存储基于帧的Task
    private List<FrameBasedTimedTask> frameBasedTimedTaskList;
    
    // 用于存储不受Time.scale影响的基于时间的Task
    private List<SecondBasedTimedTask> unscaledTimeSecondBasedTimedTaskList;


    /// <summary>
    /// 基于秒数的持续Task
    /// </summary>
    private List<SecondBasedUpdateTask> secondBasedUpdateTaskList;
    
    // 用于存储不受Time.scale影响的基于时间的持续Task
    private List<SecondBasedUpdateTask> unscaledTimeSecondBasedUpdateTaskList;

    /// <summary>
    /// 基于帧数的持续Task
    /// </summary>
    private List<FrameBasedUpdateTask> frameBasedUpdateTaskList;


    /// <summary>
    /// The scaled time and frame count from the last Tick. The scaled and frame Add methods record
    /// them as a new task's start point, so both are 0 before the first Tick.
    /// </summary>
    private float _currentTime;
    private int _currentFrameCount;
    /// <summary>
    /// The manager's own unscaled clock. It starts at 0 and grows by Time.unscaledDeltaTime on each
    /// Tick, so it measures real time since ticking began and stands still whenever Tick isn't
    /// called.
    /// </summary>
    private float _selfUnscaledTime;


    #region 构造函数

    // 构造函数，会在游戏总管器的Awake阶段进行实例化
    public TimedTaskManager(bool initByGM = true)
    {
        // Pools are pre-filled so the first tasks reuse existing objects. When every slot in a
        // list is running, the Add methods append one more slot, so the lists only grow and never
        // shrink.
        secondBasedTimedTaskList = new List<SecondBasedTimedTask>();
        frameBasedTimedTaskList = new List<FrameBasedTimedTask>();

        // 先给256个基于秒数的Task以及基于帧数的Task
        for (var i = 0; i < 256; i++)
        {
            // Timed tasks get their list index as TaskID, and slots appended later are built with
            // the list count, so in every timed list a task's TaskID equals its position.
            secondBasedTimedTaskList.Add(new SecondBasedTimedTask(i));
            frameBasedTimedTaskList.Add(new FrameBasedTimedTask(i));
        }

        secondBasedUpdateTaskList = new List<SecondBasedUpdateTask>();
        unscaledTimeSecondBasedUpdateTaskList = new List<SecondBasedUpdateTask>();
        frameBasedUpdateTaskList = new List<FrameBasedUpdateTask>();
        // 先给256个基于秒数以及基于帧数的update Task
        for (var i = 0; i < 256; i++)
        {
            secondBasedUpdateTaskList.Add(new SecondBasedUpdateTask());
            unscaledTimeSecondBasedUpdateTaskList.Add(new SecondBasedUpdateTask());
            frameBasedUpdateTaskList.Add(new FrameBasedUpdateTask());
        }
        
        unscaledTimeSecondBasedTimedTaskList = new List<SecondBasedTimedTask>();

        // The unscaled timed pool starts with 64 slots; the other five lists start with 256.
        for (var i = 0; i < 64; i++)
        {
            unscaledTimeSecondBasedTimedTaskList.Add(new SecondBasedTimedTask(i));
        }
    }

    #endregion

    #region Tick方法

    /// <summary>
    /// Order per frame: scaled timed, frame timed, unscaled timed, frame update, scaled update, then
    /// unscaled update tasks. Only running slots are ticked.
    /// </summary>
    public void Tick(int currentFrameCount, float currentTime)
    {

        // Stored before any task ticks, so a callback that adds a task during this Tick stamps it
        // with this frame's time and frame.
        _currentFrameCount = currentFrameCount;
        _currentTime = currentTime;

        // 检查所有基于秒数的Task是否到点
        for (var i = 0; i < secondBasedTimedTaskList.Count; i++)
        {
            // Count is read on each pass, so a slot appended by a callback during this loop is
            // ticked in the same pass if it is running.
            if (secondBasedTimedTaskList[i].IsRunning)
            {
                // Each running task gets the absolute scaled time, not a delta; the due check
                // happens inside the task.
                secondBasedTimedTaskList[i].Tick(currentTime);
            }
        }

        // 检查所有基于帧数的Task是否到点
        for (var i = 0; i < frameBasedTimedTaskList.Count; i++)
        {
            if (frameBasedTimedTaskList[i].IsRunning)
            {
                // Frame tasks receive the frame number the owner passed in, not a per-call
                // increment.
                frameBasedTimedTaskList[i].Tick(currentFrameCount);
            }
        }

        // Updated between the scaled and unscaled groups. For example, with Time.timeScale at 0
        // the scaled time passed in stalls, while this clock still grows by each frame's real
        // duration, about 0.016 s at 60 fps.
        _selfUnscaledTime += Time.unscaledDeltaTime;
        // 检查所有基于秒数的不受TimeScale影响的Task是否到点
        for (var i = 0; i < unscaledTimeSecondBasedTimedTaskList.Count; i++)
        {
            if (unscaledTimeSecondBasedTimedTaskList[i].IsRunning)
            {
                unscaledTimeSecondBasedTimedTaskList[i].Tick(_selfUnscaledTime);
            }
        }

        // 检查所有基于帧数的UpdateTask是否到点
        for (var i = 0; i < frameBasedUpdateTaskList.Count; i++)
        {
            if (frameBasedUpdateTaskList[i].IsRunning)
            {
                // Update tasks run after all of this frame's timed tasks, with frame-based ones
                // before the two second-based groups.
                frameBasedUpdateTaskList[i].Tick(currentFrameCount);
            }
        }

        // 检查所有基于秒数的UpdateTask是否到点
        for (var i = 0; i < secondBasedUpdateTaskList.Count; i++)
        {
            if (secondBasedUpdateTaskList[i].IsRunning)
            {
                secondBasedUpdateTaskList[i].Tick(currentTime);
            }
        }

        // 检查所有基于秒数的不受TimeScale影响的UpdateTask是否到点
        for (var i = 0; i < unscaledTimeSecondBasedUpdateTaskList.Count; i++)
        {
            if (unscaledTimeSecondBasedUpdateTaskList[i].IsRunning)
            {
                unscaledTimeSecondBasedUpdateTaskList[i].Tick(_selfUnscaledTime);
            }
        }
    }

    #endregion

    #region AddTimeTask系列方法

    /// <summary>
    /// 添加一个基于时间的Task
    /// </summary>
    /// <param name="callback">执行一次回调要干什么</param>
    /// <param name="firstDelay">第一次间隔几秒</param>
    /// <param name="allSeriesCount">重复几次</param>
    /// <param name="perSeriesBaseInterval">系列间隔几秒</param>
    /// <param name="perSeriesOffsetTime">一个系列额外延长的时间</param>
    /// <param name="levelPerSeries">每一级重复几次</param>
    /// <param name="perLevelBaseInterval">每一级间隔几秒</param>
    /// <param name="perLevelOffsetTime">一个级额外延长的时间</param>
    /// <returns>Task的ID,不可缺少</returns>
    public int AddTimeTask(UnityAction<int> callback, float firstDelay, int allSeriesCount = 1,
        float perSeriesBaseInterval = 0, float perSeriesOffsetTime = 0,
        int levelPerSeries = 1, float perLevelBaseInterval = 0, float perLevelOffsetTime = 0)
    {
        // -1 is refused and also returned as the failure value; any other count, including 0 or
        // other negatives, goes to the task unchanged.
        if (allSeriesCount == -1)
        {
            Debug.LogError("次数错误，这里不能是-1");
            return -1;
        }

        // The first idle slot is reused, so IDs recycle: if the task with ID 3 has ended, the next
        // call can get ID 3 again, and a later RemoveSecondBasedTimeTask(3) would stop that new
        // task.
        for (var i = 0; i < secondBasedTimedTaskList.Count; i++)
        {
            if (!secondBasedTimedTaskList[i].IsRunning)
            {
                // Init takes perSeriesBaseInterval before firstDelay, the reverse of this method's
                // parameter order. The ID returned is whatever Init returns.
                return secondBasedTimedTaskList[i].Init(callback, _currentTime, allSeriesCount,
                    perSeriesBaseInterval, firstDelay,
                    perSeriesOffsetTime, levelPerSeries, perLevelBaseInterval, perLevelOffsetTime);
            }
        }

        // When all slots are running, one is appended whose TaskID is the new index, for example
        // 256 when all 256 pre-made slots are busy.
        secondBasedTimedTaskList.Add(new SecondBasedTimedTask(secondBasedTimedTaskList.Count));
        return secondBasedTimedTaskList[secondBasedTimedTaskList.Count - 1].Init(callback, _currentTime, allSeriesCount,
            perSeriesBaseInterval, firstDelay,
            perSeriesOffsetTime, levelPerSeries, perLevelBaseInterval, perLevelOffsetTime);
    }

    /// <summary>
    /// 添加一个基于时间的不受TimeScale影响的Task
    /// </summary>
    /// <param name="callback">执行一次回调要干什么</param>
    /// <param name="firstDelay">第一次间隔几秒</param>
    /// <param name="allSeriesCount">重复几次</param>
    /// <param name="perSeriesBaseInterval">系列间隔几秒</param>
    /// <param name="perSeriesOffsetTime">一个系列额外延长的时间</param>
    /// <param name="levelPerSeries">每一级重复几次</param>
    /// <param name="perLevelBaseInterval">每一级间隔几秒</param>
    /// <param name="perLevelOffsetTime">一个级额外延长的时间</param>
    /// <returns>Task的ID,不可缺少</returns>
    public int AddUnscaledTimeTask(UnityAction<int> callback, float firstDelay, int allSeriesCount = 1,
        float perSeriesBaseInterval = 0, float perSeriesOffsetTime = 0,
        int levelPerSeries = 1, float perLevelBaseInterval = 0, float perLevelOffsetTime = 0)
    {
        if (allSeriesCount == -1)
        {
            Debug.Log("次数错误，这里不能是-1");
            return -1;
        }

        for (var i = 0; i < unscaledTimeSecondBasedTimedTaskList.Count; i++)
        {
            if (!unscaledTimeSecondBasedTimedTaskList[i].IsRunning)
            {
                // Started against the manager's own unscaled clock, not the scaled time from Tick.
                unscaledTimeSecondBasedTimedTaskList[i].Init(callback, _selfUnscaledTime, allSeriesCount,
                    perSeriesBaseInterval, firstDelay,
                    perSeriesOffsetTime, levelPerSeries, perLevelBaseInterval, perLevelOffsetTime);
                // Returns the slot index itself rather than Init's result; the index is also the
                // TaskID this slot was built with.
                return i;
            }
        }

        // Grows past the 64 pre-made slots by one whenever every slot is running.
        unscaledTimeSecondBasedTimedTaskList.Add(new SecondBasedTimedTask(unscaledTimeSecondBasedTimedTaskList.Count));
        unscaledTimeSecondBasedTimedTaskList[unscaledTimeSecondBasedTimedTaskList.Count - 1].Init(callback, _selfUnscaledTime,
            allSeriesCount, perSeriesBaseInterval, firstDelay,
            perSeriesOffsetTime, levelPerSeries, perLevelBaseInterval, perLevelOffsetTime);
        return unscaledTimeSecondBasedTimedTaskList.Count - 1;
    }


    /// <summary>
    /// 添加一个基于帧数的Task
    /// </summary>
    /// <param name="callback">执行一次回调要干什么</param>
    /// <param name="firstDelay">第一次间隔几帧</param>
    /// <param name="allSeriesCount">重复几次</param>
    /// <param name="perSeriesBaseInterval">系列间隔几帧</param>
    /// <param name="perSeriesOffsetFrame">一个系列额外延长的帧</param>
    /// <param name="levelPerSeries">每一级重复几次</param>
    /// <param name="perLevelBaseInterval">每一级间隔几帧</param>
    /// <param name="perLevelOffsetFrame">一个级额外延长的帧</param>
    /// <returns>Task的ID,不可缺少</returns>
    public int AddTimeTask(UnityAction<int> callback, int firstDelay, int allSeriesCount = 1,
        int perSeriesBaseInterval = 0, int perSeriesOffsetFrame = 0,
        int levelPerSeries = 1, int perLevelBaseInterval = 0, int perLevelOffsetFrame = 0)
    {
        // The overload is chosen by argument types. All-int arguments such as AddTimeTask(cb, 2,
        // 1) pick this frame version, while any float such as 1.5F picks the seconds version.
        if (allSeriesCount == -1)
        {
            Debug.LogError("次数错误，这里不能是-1");
            return -1;
        }

        for (var i = 0; i < frameBasedTimedTaskList.Count; i++)
        {
            if (!frameBasedTimedTaskList[i].IsRunning)
            {
                // Frames count from the frame number stored by the last Tick.
                return frameBasedTimedTaskList[i].Init(callback, _currentFrameCount, allSeriesCount,
                    perSeriesBaseInterval,
                    firstDelay,
                    perSeriesOffsetFrame, levelPerSeries, perLevelBaseInterval, perLevelOffsetFrame);
            }
        }

        frameBasedTimedTaskList.Add(new FrameBasedTimedTask(frameBasedTimedTaskList.Count));
        return frameBasedTimedTaskList[frameBasedTimedTaskList.Count - 1].Init(callback, _currentFrameCount,
            allSeriesCount, perSeriesBaseInterval, firstDelay,
            perSeriesOffsetFrame, levelPerSeries, perLevelBaseInterval, perLevelOffsetFrame);
    }

    #endregion

    #region AddUpdateTask系列方法

    /// <summary>
    /// 添加一个基于秒数的持续Task
    /// </summary>
    /// <param name="callback">每帧都要执行的回调</param>
    /// <param name="continueCondition">终止持续的条件</param>
    /// <param name="firstDelay">第一次延迟多少秒</param>
    /// <param name="perSeriesBaseInterval">一个系列间隔几秒</param>
    /// <param name="perSeriesOffsetTime">一个系列的延长时间</param>
    /// <param name="levelPerSeries">一个系列里有几级</param>
    /// <param name="perLevelBaseInterval">一级里面间隔几秒</param>
    /// <param name="perLevelOffsetTime">一级的延长时间</param>
    public void AddUpdateTask(UnityAction<int> callback, SecondBasedUpdateTask.ContinueCondition continueCondition,
        float firstDelay,
        float perSeriesBaseInterval = 0, float perSeriesOffsetTime = 0,
        int levelPerSeries = 1, float perLevelBaseInterval = 0, float perLevelOffsetTime = 0)
    {
        // Update tasks hand back no ID, and neither Remove method searches their lists; they run
        // until the task's own check of continueCondition stops them.
        for (var i = 0; i < secondBasedUpdateTaskList.Count; i++)
        {
            if (!secondBasedUpdateTaskList[i].IsRunning)
            {
                // Same argument order as the timed Init calls, with perSeriesBaseInterval ahead of
                // firstDelay.
                secondBasedUpdateTaskList[i].Init(callback, continueCondition, _currentTime, perSeriesBaseInterval,
                    firstDelay,
                    perSeriesOffsetTime, levelPerSeries, perLevelBaseInterval, perLevelOffsetTime);
                return;
            }
        }

        secondBasedUpdateTaskList.Add(new SecondBasedUpdateTask());
        secondBasedUpdateTaskList[secondBasedUpdateTaskList.Count - 1].Init(callback, continueCondition, _currentTime,
            perSeriesBaseInterval,
            firstDelay,
            perSeriesOffsetTime, levelPerSeries, perLevelBaseInterval, perLevelOffsetTime);
    }

    /// <summary>
    /// 添加一个基于秒数的不受TimeScale影响的持续Task
    /// </summary>
    /// <param name="callback">每帧都要执行的回调</param>
    /// <param name="continueCondition">终止持续的条件</param>
    /// <param name="firstDelay">第一次延迟多少秒</param>
    /// <param name="perSeriesBaseInterval">一个系列间隔几秒</param>
    /// <param name="perSeriesOffsetTime">一个系列的延长时间</param>
    /// <param name="levelPerSeries">一个系列里有几级</param>
    /// <param name="perLevelBaseInterval">一级里面间隔几秒</param>
    /// <param name="perLevelOffsetTime">一级的延长时间</param>
    public void AddUnscaledTimeUpdateTask(UnityAction<int> callback,
        SecondBasedUpdateTask.ContinueCondition continueCondition, float firstDelay,
        float perSeriesBaseInterval = 0, float perSeriesOffsetTime = 0,
        int levelPerSeries = 1, float perLevelBaseInterval = 0, float perLevelOffsetTime = 0)
    {
        for (var i = 0; i < unscaledTimeSecondBasedUpdateTaskList.Count; i++)
        {
            if (!unscaledTimeSecondBasedUpdateTaskList[i].IsRunning)
            {
                // Its start time comes from the manager's unscaled clock, which keeps advancing
                // while Time.timeScale is 0.
                unscaledTimeSecondBasedUpdateTaskList[i].Init(callback, continueCondition, _selfUnscaledTime,
                    perSeriesBaseInterval,
                    firstDelay,
                    perSeriesOffsetTime, levelPerSeries, perLevelBaseInterval, perLevelOffsetTime);
                return;
            }
        }

        unscaledTimeSecondBasedUpdateTaskList.Add(new SecondBasedUpdateTask());
        unscaledTimeSecondBasedUpdateTaskList[unscaledTimeSecondBasedUpdateTaskList.Count - 1].Init(callback,
            continueCondition, _selfUnscaledTime,
            perSeriesBaseInterval,
            firstDelay,
            perSeriesOffsetTime, levelPerSeries, perLevelBaseInterval, perLevelOffsetTime);
    }

    /// <summary>
    /// 添加一个基于帧数的持续Task
    /// </summary>
    /// <param name="callback">每帧都要执行的回调</param>
    /// <param name="continueCondition">终止持续的条件</param>
    /// <param name="firstDelay">第一次延迟多少帧</param>
    /// <param name="perSeriesBaseInterval">一个系列间隔几帧</param>
    /// <param name="perSeriesOffsetFrame">一个系列的延长时间</param>
    /// <param name="levelPerSeries">一个系列里有几级</param>
    /// <param name="perLevelBaseInterval">一级里面间隔几帧</param>
    /// <param name="perLevelOffsetFrame">一级的延长时间</param>
    public void AddUpdateTask(UnityAction<int> callback, FrameBasedUpdateTask.ContinueCondition continueCondition,
        int firstDelay,
        int perSeriesBaseInterval = 0, int perSeriesOffsetFrame = 0,
        int levelPerSeries = 1, int perLevelBaseInterval = 0, int perLevelOffsetFrame = 0)
    {
        for (var i = 0; i < frameBasedUpdateTaskList.Count; i++)
        {
            if (!frameBasedUpdateTaskList[i].IsRunning)
            {
                // The two AddUpdateTask overloads are told apart by their ContinueCondition
                // delegate type and by int versus float delays.
                frameBasedUpdateTaskList[i].Init(callback, continueCondition, _currentFrameCount, perSeriesBaseInterval,
                    firstDelay,
                    perSeriesOffsetFrame, levelPerSeries, perLevelBaseInterval, perLevelOffsetFrame);
                return;
            }
        }

        frameBasedUpdateTaskList.Add(new FrameBasedUpdateTask());
        frameBasedUpdateTaskList[frameBasedUpdateTaskList.Count - 1].Init(callback, continueCondition,
            _currentFrameCount, perSeriesBaseInterval,
            firstDelay,
            perSeriesOffsetFrame, levelPerSeries, perLevelBaseInterval, perLevelOffsetFrame);
    }

    #endregion

    #region RemoveTimeTask方法

    /// <summary>
    /// A linear search by TaskID, which equals the slot index. An unknown ID does nothing, and a
    /// matching task that isn't running is left as it is.
    /// </summary>
    public void RemoveSecondBasedTimeTask(int TaskId)
    {
        for (var i = 0; i < secondBasedTimedTaskList.Count; i++)
        {
            if (secondBasedTimedTaskList[i].TaskID == TaskId)
            {
                if (secondBasedTimedTaskList[i].IsRunning)
                {
                    // Because IDs are reused, this stops whichever task holds that slot now.
                    secondBasedTimedTaskList[i].RemoveTask();
                }

                return;
            }
        }
    }

    public void RemoveFrameBasedTimeTask(int TaskID)
    {
        for (var i = 0; i < frameBasedTimedTaskList.Count; i++)
        {
            if (frameBasedTimedTaskList[i].TaskID == TaskID)
            {
                if (frameBasedTimedTaskList[i].IsRunning)
                {
                    // The same rules as the seconds version, applied to the frame-based timed
                    // list.
                    frameBasedTimedTaskList[i].RemoveTask();
                }

                return;
            }
        }
    }

    #endregion
}
