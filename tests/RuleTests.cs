/*
 * Checks the timing, dialogue, snapping and failure rules that the job tests rely on.
 * TimedTaskManager is built directly and advanced by calling Tick with a frame count and a scaled
 * time, so each test controls both clocks. The remaining tests load scenes through Play and read
 * Host.Screen().
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
    /// <summary>
    /// Read anew at each use, so it follows the latest command.
    /// </summary>
    static string Screen => Host.Screen();

    [Fact]
    public void TimedTasks_SeriesOfLevelsWithALevelOffsetStartTheirSeriesApart()
    {
        var tasks = new TimedTaskManager();
        List<int> frames = new(), seconds = new(), frameUpdates = new(), secondUpdates = new();
        var frame = 0;
        // Level gaps of 2 and 2 + 3 frames or seconds; series starts 10 apart.
        tasks.AddTimeTask(level => frames.Add(frame), 2, 2, 10, 0, 3, 2, 3);
        tasks.AddTimeTask(level => seconds.Add(frame), 2f, 2, 10f, 0f, 3, 2f, 3f);
        tasks.AddUpdateTask(level => frameUpdates.Add(frame), () => frameUpdates.Count < 6, 2, 10, 0, 3, 2, 3);
        tasks.AddUpdateTask(level => secondUpdates.Add(frame), () => secondUpdates.Count < 6, 2f, 10f, 0f, 3, 2f, 3f);
        // Frame and time both rise by one per tick. Frame-based and second-based tasks with the
        // same numbers must therefore fire on the same ticks, so one expected array serves all
        // four.
        for (frame = 1; frame < 40; frame++) tasks.Tick(frame, frame);
        var expected = new[] { 3, 5, 10, 13, 15, 20 };
        Assert.Equal(expected, frames);
        Assert.Equal(expected, seconds);
        Assert.Equal(expected, frameUpdates);
        Assert.Equal(expected, secondUpdates);
    }

    [Fact]
    public void TimedTasks_UnscaledTasksCountUnscaledTimeFromWhenTheyWereAdded()
    {
        var tasks = new TimedTaskManager();
        int timed = 0, updated = 0;
        // Time.timeScale 0.5: the scaled time given to Tick is half the unscaled time.
        for (var tick = 1; tick <= 180; tick++)
        {
            // Both tasks are added at tick 60, so their one-second wait counts from there.
            if (tick == 60)
            {
                tasks.AddUnscaledTimeTask(level => timed = tick, 1f);
                // Keeps only the first tick the update task ran on.
                tasks.AddUnscaledTimeUpdateTask(level => updated = updated == 0 ? tick : updated, () => true, 1f);
            }
            tasks.Tick(tick, tick * Engine.Step / 2);
        }
        // The range is 60 to 62 ticks after the tasks were added. Counting the scaled time, which
        // advances half as fast here, would need twice as many ticks.
        Assert.InRange(timed, 120, 122);
        Assert.InRange(updated, 120, 122);
    }

    [Fact]
    public void TimedTasks_UpdateTasksRunUntilTheirConditionFails()
    {
        var tasks = new TimedTaskManager();
        int seconds = 0, frames = 0;
        // The float 0f and the int 0 select the second-based and frame-based overloads. Each task
        // runs while its condition holds, so they stop after 3 and 5 calls.
        tasks.AddUpdateTask(level => seconds++, () => seconds < 3, 0f);
        tasks.AddUpdateTask(level => frames++, () => frames < 5, 0);
        for (var tick = 1; tick < 20; tick++) tasks.Tick(tick, tick * 0.1f);
        Assert.Equal(3, seconds);
        Assert.Equal(5, frames);
    }

    [Fact]
    public void TimedTasks_RemovedByIdDoNotRun()
    {
        var tasks = new TimedTaskManager();
        var calls = new List<string>();
        var second = tasks.AddTimeTask(level => calls.Add("second"), 0.5f);
        var frame = tasks.AddTimeTask(level => calls.Add("frame"), 5);
        tasks.AddTimeTask(level => calls.Add("kept"), 0.5f);
        // Second-based and frame-based ids are removed through their own methods. The third task
        // still runs, so removal touches only the given id.
        tasks.RemoveSecondBasedTimeTask(second);
        tasks.RemoveFrameBasedTimeTask(frame);
        for (var tick = 1; tick < 20; tick++) tasks.Tick(tick, tick * 0.1f);
        Assert.Equal(new[] { "kept" }, calls);
    }

    [Fact]
    public void TimedTasks_PoolGrowsPast256WithDistinctIds()
    {
        var tasks = new TimedTaskManager();
        var calls = 0;
        // The 300 tasks go past 256, yet all get distinct ids and all fire on the first tick at
        // 0.1 seconds.
        var ids = Enumerable.Range(0, 300).Select(i => tasks.AddTimeTask(level => calls++, 0.05f)).ToList();
        tasks.Tick(1, 0.1f);
        Assert.Equal(300, ids.Distinct().Count());
        Assert.Equal(300, calls);
    }

    [Fact]
    public void TimedTasks_MinusOneCountIsRejected()
    {
        var tasks = new TimedTaskManager();
        var calls = 0;
        // A count of -1 returns -1 instead of an id, for both the seconds and the frames overload,
        // and neither task ever runs.
        Assert.Equal(-1, tasks.AddTimeTask(level => calls++, 0.1f, -1));
        Assert.Equal(-1, tasks.AddTimeTask(level => calls++, 1, -1));
        for (var tick = 1; tick < 20; tick++) tasks.Tick(tick, tick * 0.1f);
        Assert.Equal(0, calls);
    }

    [Fact]
    public void Dialogue_AnEmptyListCallsBackAndHidesThePanel()
    {
        Play.Scene("GameScene01", "click Start");
        var called = false;
        // With an empty list the callback has run before any frame passes, and no Next button is
        // left.
        Play.Find<DialoguePanelCtrl>("DialoguePanel").ShowDialogue_NormalProcess(new TextInEpisodeInfo[0], () => called = true);
        Assert.True(called);
        Assert.DoesNotContain("button: Next", Screen);
    }

    [Fact]
    public void Snapping_BoundsAreExclusive()
    {
        // Dropped at (-1, 0), one unit from (-2, 0) where Frag1 snaps in other tests, it stays
        // put. A distance of exactly one does not snap.
        var host = Play.Scene("Begin", "drag Frag1 -1 0");
        Assert.Contains("sprite: Frag1 at (-1, 0)", Screen);
        host.Run("drag Frag1 -2.75 0");
        host.Run("drag Frag2 2 0");
        host.Run("drag Key 3 2");
        Assert.Contains("sprite: Key at (3, 2)", Screen);
        // The car behaves the same way: at (3, -3), one unit from its slot at (4, -3), it stays,
        // while at 3.25 it snaps.
        host = Play.Scene("GameScene01", "send Epi03 StartThisEpisode", "click Next", "wait 2", "drag Frag3A 0 2", "drag Car 3 -3");
        Assert.Contains("sprite: Car at (3, -3)", Screen);
        host.Run("drag Car 3.25 -3");
        Assert.Contains("sprite: Car at (4, -3)", Screen);
    }

    [Fact]
    public void Epi09_TwoAnxiousChoicesLoadTheFailedScene()
    {
        // An extra AddNervous before Epi09 turns the same answers into two anxious steps. These
        // end on the failure line and lead to FailedScene.
        var host = JobTests.Epi09("send NervousPanel AddNervous");
        Assert.Contains("text: Fear takes him.", Screen);
        host.Run("click Next");
        Assert.Contains("image: FailedImage", Screen);
    }
}
