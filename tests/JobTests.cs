/*
 * Drives the example game through its scenes with scripted player commands and checks what each
 * job puts on screen. Each test starts a scene with Play.Scene, feeds further commands through the
 * returned Host, and reads the current state through Host.Screen(), a text listing of sprites,
 * images, texts, buttons and clips. Some tests find components by name with Play.Find and call
 * their methods directly. A few drive TimedTaskManager or AudioManager without scene input. The
 * helpers that replay the path into later episodes are shared, and Epi09 is also used by
 * RuleTests.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of DESIGN.md, played through the example's scenes.</summary>
public class JobTests
{
    /// <summary>
    /// A property, so every use calls Host.Screen() anew and sees the state after the latest
    /// command rather than an earlier snapshot.
    /// </summary>
    static string Screen => Host.Screen();

    /// <summary>
    /// Starts Epi08 by message instead of playing from the title. It clicks past the opening line
    /// and waits two seconds, which leaves the first choice group on screen.
    /// </summary>
    static Host Epi08() => Play.Scene("GameScene01", "send Epi08 StartThisEpisode", "click Next", "wait 2");

    // Epi11 and Epi12 use the panels that the episodes before them fetched, so play from Epi10.
    static Host Epi11() => Play.Scene("GameScene01", "send Epi10 StartThisEpisode", "wait 0.6", "click Next", "click Next", "wait 2");

    [Fact]
    public void Job01_Begin_FragmentsThenKeyOpenTheDoorAndLoadGameScene01()
    {
        // Placing both fragments must make the key appear at (4, -2). The door sequence runs only
        // once the key is dragged into place.
        var host = Play.Scene("Begin", "drag Frag1 -2 0", "drag Frag2 2 0");
        Assert.Contains("sprite: Key at (4, -2)", Screen);
        host.Run("drag Key 0.5 2");
        Assert.Contains("clip: DoorUnlock", Screen);
        // Two seconds after the unlock clip the door sprite has changed and the fragments are
        // gone. Three more seconds bring up the Start button, the sign that GameScene01 has
        // loaded.
        host.Run("wait 2");
        Assert.Contains("sprite: Door2Open", Screen);
        Assert.DoesNotContain("sprite: Frag1", Screen);
        host.Run("wait 3");
        Assert.Contains("button: Start", Screen);
    }

    [Fact]
    public void Job02_Title_StartBeginsTheFirstEpisodeAndQuitQuits()
    {
        // Play.Screen returns the screen once, right after the click, so this test reads a local
        // string instead of the Screen property.
        var screen = Play.Screen("GameScene01", "click Start");
        Assert.Contains("text: A cold night.", screen);
        Assert.DoesNotContain("button: Start", screen);
        // Quit is checked on a fresh load of the scene, because the first host has already left
        // the title.
        Assert.True(Play.Scene("GameScene01", "click Quit").Quit);
    }

    [Fact]
    public void Job03_Episode_BeforeDialogueFragmentsFullImageAfterDialogueThenNext()
    {
        // Start plus four Next clicks run the first episode to its end. The two-second wait lets
        // the next episode's opening fade finish, shown by the overlay's alpha of 0.
        var host = Play.Scene("GameScene01", "click Start", "click Next", "click Next", "click Next", "click Next", "wait 2");
        Assert.Contains("image: _W_OverlayImage alpha 0.00", Screen);
        Assert.Contains("sprite: Frag2A at (1, -2)", Screen);
        // With one fragment placed, the after-dialogue text must not show yet. It appears, with
        // the full image, only once both fragments are in place.
        host.Run("drag Frag2A -2 1");
        Assert.DoesNotContain("text: The picture is whole.", Screen);
        host.Run("drag Frag2B 2 1");
        Assert.Contains("text: The picture is whole.", Screen);
        Assert.Contains("sprite: FullImage2", Screen);
        host.Run("click Next");
        host.Run("wait 2");
        Assert.Contains("text: A street at dawn.", Screen);
        Assert.DoesNotContain("sprite: Frag2A", Screen);
    }

    [Fact]
    public void Job04_Dialogue_ClicksAdvanceLinesAndRunTheirEvents()
    {
        // Two Next clicks reach the line whose events start the bell, narration and theme clips
        // together.
        var host = Play.Scene("GameScene01", "click Start", "click Next", "click Next");
        Assert.Contains("text: The bell rings.", Screen);
        Assert.Contains("clip: Bell", Screen);
        Assert.Contains("clip: Narrator02", Screen);
        Assert.Contains("clip: Theme", Screen);
        host.Run("click Next");
        // The following line carries its own colours: red 0.5 on the text and red 1 on its
        // outline.
        Assert.Equal(0.5f, Play.Find<Text>("_W_DialogueText").color.r);
        Assert.Equal(1f, Play.Find<Outline>("_W_DialogueText").effectColor.r);
        host.Run("click Next");
        // Clicking past the last line closes the panel and hands over to the fragment step.
        Assert.DoesNotContain("button: Next", Screen);
        Assert.Contains("sprite: Frag2A", Screen);
        // A dialogue that the callback starts is shown, not cleared with the one that ended.
        var dialogue = Play.Find<DialoguePanelCtrl>("DialoguePanel");
        dialogue.ShowDialogue_NormalProcess(new[] { new TextInEpisodeInfo { Content = "One" } },
            () => dialogue.ShowDialogue_NormalProcess(new[] { new TextInEpisodeInfo { Content = "Two" } }));
        host.Run("click Next");
        Assert.Contains("text: Two", Screen);
    }

    [Fact]
    public void Job05_FragmentDrag_KeepsTheGrabOffsetSnapsNearTheSlotAndFollowsAManualDrag()
    {
        // The mouse grabs Frag1 at (1.25, -3.25) and drops it at (0.25, -0.25), yet the fragment
        // ends at (0, 0). The offset between mouse and fragment at the grab is kept through the
        // drag.
        var host = Play.Scene("Begin", "move 1.25 -3.25", "drag Frag1 0.25 -0.25");
        Assert.Contains("sprite: Frag1 at (0, 0)", Screen);
        // ManualMouseDown starts a drag without a click, so moving the mouse alone carries Frag2.
        // From (2.5, 0.5) it lands at (2, 0), the spot Job01 drags it to.
        host.Run("send Frag2 ManualMouseDown");
        host.Run("move 2.5 0.5");
        Assert.Contains("sprite: Frag2 at (2, 0)", Screen);
        // Dropped half a unit off (-2, 0) on each axis, Frag1 snaps onto it.
        host.Run("drag Frag1 -1.5 0.5");
        Assert.Contains("sprite: Frag1 at (-2, 0)", Screen);
    }

    [Fact]
    public void Job06_Car_AfterTheFragmentsGoesBackWhenOffTheRoadAndEndsAtItsSlot()
    {
        var host = Play.Scene("GameScene01", "send Epi03 StartThisEpisode", "click Next", "wait 2");
        // The car is not on screen until Frag3A is placed.
        Assert.DoesNotContain("sprite: Car", Screen);
        host.Run("drag Frag3A 0 2");
        Assert.Contains("sprite: Car at (-5, -3)", Screen);
        // A drop off the road sends the car back to its start at (-5, -3). A drop at its slot ends
        // the episode.
        host.Run("drag Car 0 5");
        Assert.Contains("sprite: Car at (-5, -3)", Screen);
        host.Run("drag Car 4 -3");
        Assert.Contains("text: The car has come.", Screen);
    }

    [Fact]
    public void Job07_Choices_PlainGroupEndsWithItsActionRetryGroupShowsTheUnchosen()
    {
        var host = Epi08();
        Assert.Contains("button: Stay calm", Screen);
        // Panic belongs to a plain group. Its action shows a line, plays a clip and shows the
        // target image, and the group's buttons close.
        host.Run("click Panic");
        Assert.Contains("text: But death...", Screen);
        Assert.Contains("clip: Heartbeat", Screen);
        Assert.Contains("image: _W_TargetImage", Screen);
        Assert.DoesNotContain("button: Stay calm", Screen);
        // Home belongs to a retry group. After it, the group comes back with only the choices not
        // yet taken, here Friends and Glory.
        host.Run("click Next");
        host.Run("click Home");
        host.Run("move -2 0");
        Assert.Contains("button: Friends", Screen);
        Assert.Contains("button: Glory", Screen);
        Assert.DoesNotContain("button: Home", Screen);
        // Glory's action leaves four tagged explosion fragments after 1.6 seconds, and the group
        // shows again without Glory.
        host.Run("click Glory");
        host.Run("wait 1.6");
        Assert.Equal(4, GameObject.FindGameObjectsWithTag("ExplosionFragment").Length);
        Assert.Contains("button: Friends", Screen);
        Assert.DoesNotContain("button: Glory", Screen);
        // A choice group that endAction opens keeps its buttons.
        var choices = Play.Find<ChoicePanelCtrl>("ChoicePanel");
        choices.ShowChoices(Scenes.Group(false, Scenes.Item("One")),
            () => choices.ShowChoices(Scenes.Group(false, Scenes.Item("Two")), () => { }));
        host.Run("click One");
        Assert.Contains("button: Two", Screen);
    }

    [Fact]
    public void Job08_Epi08_TipChoiceFragmentsAfterDialogueThenEpi09()
    {
        var host = Epi08();
        // Stay calm shows its tip line. The retry group then ends on Friends, after which Glory is
        // no longer offered, and two seconds after Next the Epi09 text is up.
        host.Run("click Stay calm");
        Assert.Contains("text: Breathe.", Screen);
        host.Run("click Next");
        host.Run("click Home");
        host.Run("move -2 0");
        host.Run("click Friends");
        host.Run("move 2 0");
        Assert.Contains("text: He remembers.", Screen);
        Assert.DoesNotContain("button: Glory", Screen);
        host.Run("click Next");
        host.Run("wait 2");
        Assert.Contains("text: Candles of memory.", Screen);
    }

    /// <summary>
    /// Commands passed in before run ahead of the episode; RuleTests uses this for an extra
    /// AddNervous. The sequence answers Give in, then picks Ears, Eyes and Heart with a mouse move
    /// after each pick.
    /// </summary>
    internal static Host Epi09(params string[] before)
    {
        var host = Play.Scene("GameScene01", before);
        foreach (var command in new[] { "send Epi09 StartThisEpisode", "click Next", "wait 2", "click Give in", "click Next",
                     "click Ears", "move -3 0", "click Eyes", "move 0 0", "click Heart", "move 3 0", "wait 2" })
            host.Run(command);
        return host;
    }

    [Fact]
    public void Job09_Epi09_OneAnxiousChoiceEndsNormallyAndGoesOnToEpi10()
    {
        // Without the extra anxiety the episode ends on its normal line. Next plus one second then
        // reach Epi10's opening.
        var host = Epi09();
        Assert.Contains("text: He holds on.", Screen);
        host.Run("click Next");
        host.Run("wait 1");
        Assert.Contains("text: Stop!", Screen);
    }

    [Fact]
    public void Job10_FailedScene_FadesToWhiteThenRetryLoadsGameScene01()
    {
        // One second in, Retry is not shown yet. By three seconds it is, and the image's green
        // channel is near full as the fade to white finishes.
        var host = Play.Scene("FailedScene", "wait 1");
        Assert.DoesNotContain("button: Retry", Screen);
        host.Run("wait 2");
        Assert.Contains("button: Retry", Screen);
        Assert.True(Play.Find<Image>("FailedImage").color.g >= 0.99f);
        // Retry reloads GameScene01, whose Start leads to the first episode's text again.
        host.Run("click Retry");
        host.Run("click Start");
        Assert.Contains("text: A cold night.", Screen);
    }

    [Fact]
    public void Job11_Epi10_AfterDialogueStopsTheAnxietyThenEpi11()
    {
        // Anxiety is raised before Epi10 starts so that its end can be seen to stop it. The
        // 0.6-second wait lets the first line appear.
        var host = Play.Scene("GameScene01", "send NervousPanel AddNervous", "send Epi10 StartThisEpisode", "wait 0.6");
        Assert.Contains("text: Stop!", Screen);
        host.Run("click Next");
        host.Run("click Next");
        // After the last line the target image is gone altogether, not just swapped. Two seconds
        // later Epi11's text is shown.
        Assert.DoesNotContain("_W_TargetImage", Screen);
        host.Run("wait 2");
        Assert.Contains("text: Blood flows again.", Screen);
    }

    [Fact]
    public void Job12_Epi11_LinesFadeInFragmentsThenTheHeartBeatsThenEpi12()
    {
        var host = Epi11();
        Assert.Contains("sprite: Frag11A", Screen);
        // While the lines show, the fragments are already faded in past half alpha.
        Assert.True(Play.Find<SpriteRenderer>("Frag11A").color.a > 0.5f);
        // Next removes the fragments. The heart then shows Heart2 at 0.3 seconds and Heart1 a
        // second later, and 8.5 seconds after that Epi12 has begun.
        host.Run("click Next");
        Assert.DoesNotContain("sprite: Frag11", Screen);
        host.Run("wait 0.3");
        Assert.Contains("sprite: Heart2", Screen);
        host.Run("wait 1");
        Assert.Contains("sprite: Heart1", Screen);
        host.Run("wait 8.5");
        Assert.Contains("text: The church roof glows.", Screen);
    }

    [Fact]
    public void Job13_Epi12_LastFragmentLastLinesThenQuits()
    {
        var host = Epi11();
        foreach (var command in new[] { "click Next", "wait 9.8", "click Next", "wait 1.1" }) host.Run(command);
        Assert.Contains("text: He sees the light.", Screen);
        Assert.Contains("sprite: Frag12", Screen);
        host.Run("click Next");
        host.Run("wait 2");
        Assert.Contains("text: The end.", Screen);
        // The end text alone does not quit; only the Next click after it sets Quit.
        Assert.False(host.Quit);
        host.Run("click Next");
        Assert.True(host.Quit);
    }

    [Fact]
    public void Job14_Anxiety_LevelsOneAndTwoFlashTheirSpritesAndStopHides()
    {
        // Level one shows Nervous1_1 by 1.3 seconds and Nervous1_2 0.3 seconds later. A second
        // AddNervous moves on to level two's sprite.
        var host = Play.Scene("GameScene01", "send NervousPanel AddNervous", "wait 1.3");
        Assert.Contains("image: _W_TargetImage Nervous1_1", Screen);
        host.Run("wait 0.3");
        Assert.Contains("image: _W_TargetImage Nervous1_2", Screen);
        host.Run("send NervousPanel AddNervous");
        host.Run("wait 1.3");
        Assert.Contains("image: _W_TargetImage Nervous2_1", Screen);
        host.Run("send NervousPanel StopNervous");
        Assert.DoesNotContain("_W_TargetImage", Screen);
    }

    [Fact]
    public void Job15_TipText_ANewerTipIsNotHiddenByTheOlderTimer()
    {
        Play.Scene("GameScene01");
        var tip = Play.Find<TipTextPanelCtrl>("TipTextPanel");
        // Both tips get the same duration argument. Second must still be up 70 frames after First
        // was shown, so First's timer does not hide it. Thirty frames later, Second's own timer
        // has hidden it.
        tip.ShowText("First", 1);
        Host.Frames(30);
        tip.ShowText("Second", 1);
        Host.Frames(40);
        Assert.Contains("text: Second", Screen);
        Host.Frames(30);
        Assert.DoesNotContain("text: Second", Screen);
    }

    [Fact]
    public void Job16_Fade_CallsBackWhenCompleteAndAFadeFromTheCallbackRunsWhole()
    {
        Play.Scene("GameScene01");
        var fade = Play.Find<FadePanelCtrl>("FadePanel");
        var overlay = Play.Find<Image>("_W_OverlayImage");
        float fadedIn = -1, fadedOut = -1;
        // The fade-out starts inside the fade-in's callback. The overlay alpha read in each
        // callback is 1 and then 0, and the final alpha of 0 shows the inner fade ran to its end.
        fade.StartFadeIn(() =>
        {
            fadedIn = overlay.color.a;
            fade.StartFadeOut(() => fadedOut = overlay.color.a, 10, 0.03f);
        }, 10, 0.03f);
        Host.Frames(60);
        Assert.Equal(1f, fadedIn, 3);
        Assert.Equal(0f, fadedOut, 3);
        Assert.Equal(0f, overlay.color.a, 3);
    }

    /// <summary>
    /// A one-second mono clip: 44100 samples at 44100 Hz, not streamed.
    /// </summary>
    static AudioClip Clip(string name) => AudioClip.Create(name, 44100, 1, 44100, false);

    [Fact]
    public void Job17_Audio_ThreePooledEffectsStopAllMusicAndNarration()
    {
        Play.Scene("GameScene01");
        var audio = AudioManager.AudioManagerInstance;
        // Of the four effects, only A to C play, so D is left out. On the narration, Voice2
        // replaces Voice1.
        foreach (var name in new[] { "A", "B", "C", "D" }) audio.PlaySoundByClip(Clip(name));
        audio.PlaySoundByClip(Clip("Music"), true, 1, true);
        audio.PlayNarrativeClip(Clip("Voice1"), 1);
        audio.PlayNarrativeClip(Clip("Voice2"), 1);
        Assert.Contains("clip: C", Screen);
        Assert.DoesNotContain("clip: D", Screen);
        Assert.DoesNotContain("clip: Voice1", Screen);
        // E, passed true, displaces A, the first of the playing effects.
        audio.PlaySoundByClip(Clip("E"), true);
        Assert.Contains("clip: E", Screen);
        Assert.DoesNotContain("clip: A", Screen);
        // StopAllSE stops effects only; the music and narration keep playing.
        audio.StopAllSE();
        Assert.DoesNotContain("clip: E", Screen);
        Assert.Contains("clip: Music", Screen);
        Assert.Contains("clip: Voice2", Screen);
        // After 61 frames, the one-second narration no longer follows the music as the last listed
        // clip.
        Host.Frames(61);
        Assert.Equal("clip: Music", Screen.Trim().Split('\n')[^1]);
    }

    [Fact]
    public void Job18_TimedTasks_SecondsSeriesOfLevels()
    {
        // The expected ticks 2, 5, 9 and 12 are the first ticks past 0.1, 0.3, 0.6 and 0.8 seconds
        // at 0.07 seconds per tick.
        var tasks = new TimedTaskManager();
        var calls = new System.Collections.Generic.List<string>();
        var tick = 0;
        tasks.AddTimeTask(level => calls.Add(level + "@" + tick), 0.1f, 2, 0.5f, 0, 2, 0.2f);
        for (tick = 1; tick < 30; tick++) tasks.Tick(tick, tick * 0.07f);
        Assert.Equal(new[] { "1@2", "2@5", "1@9", "2@12" }, calls);
        // A second GameManager destroys itself and keeps the queued tasks.
        Play.Scene("GameScene01");
        var fired = false;
        // The task is queued on the first manager before the second one is added, and it still
        // fires within 60 frames.
        GameManager.TimedTaskManagerInstance.AddTimeTask(level => fired = true, 0.5f);
        new GameObject("SecondGameManager").AddComponent<GameManager>();
        Host.Frames(60);
        Assert.True(fired);
    }

    [Fact]
    public void Job19_OldUIManager_StartDialogClicksAndAnimationEventsAndQuit()
    {
        // On the old title, Start shows FM_01 and hides itself. The dialog opens only on the
        // DialogActive animation event.
        var host = Play.Scene("OldTitle", "click Start");
        Assert.Contains("sprite: FM_01", Screen);
        Assert.DoesNotContain("button: Start", Screen);
        host.Run("send Animator DialogActive");
        Assert.Contains("text: 深夜里，他们把他从睡梦中拽醒。", Screen);
        host.Run("click Next");
        Assert.Contains("text: 地牢两边的军刀叮当作响。", Screen);
        host.Run("click Next");
        Assert.Contains("text: 几个声音正发号施令。", Screen);
        // After FootStep1 the chapter title is not up at 13.9 seconds but is up at 14.1.
        host.Run("send Animator FootStep1");
        host.Run("wait 13.9");
        Assert.DoesNotContain("text: Chapter One", Screen);
        host.Run("wait 0.2");
        Assert.Contains("text: Chapter One", Screen);
        Assert.True(Play.Scene("OldTitle", "click Quit").Quit);
    }

    [Fact]
    public void Job20_ExplosionUtility_DestroysTheExplosionFragmentsThatFallOnIt()
    {
        // Takes the Glory path after Stay calm. All four explosion fragments exist at 1.6 seconds
        // and are destroyed three seconds later.
        var host = Epi08();
        foreach (var command in new[] { "click Stay calm", "click Next", "click Glory", "wait 1.6" }) host.Run(command);
        Assert.Equal(4, GameObject.FindGameObjectsWithTag("ExplosionFragment").Length);
        host.Run("wait 3");
        Assert.Empty(GameObject.FindGameObjectsWithTag("ExplosionFragment"));
    }
}
