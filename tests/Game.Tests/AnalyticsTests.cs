/*
 * Checks the game's analytics through the engine log: the Flurry queue's pacing and its hold
 * during missions once the tutorial is done, tutorial steps and the first clicks after the
 * tutorial, the key-value lists Kontagent events carry, revenue on a rooted device, and app
 * tracking milestones timed by active play. Restart imitates a fresh launch by reloading level 0
 * and resetting the engine before building the Singleton again.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The Flurry queue, tutorial analytics, Kontagent argument lists and app tracking milestones.</summary>
public class AnalyticsTests : GameTest
{
    private static int LogCount(string text)
    {
        return Engine.Log.FindAll(line => line.Contains(text)).Count;
    }

    /// <summary>
    /// Level 0 is loaded and a frame run before Engine.Reset, so the old Singleton is torn down
    /// first; the last two lines build the new one and give it a frame to start.
    /// </summary>
    private static void Restart()
    {
        Application.LoadLevel(0);
        Run(1);
        Engine.Reset();
        Singleton.Instance.GetType();
        Run(1);
    }

    [Fact]
    public void FlurryCacheSendsOneQueuedEventEachHalfSecondAndFlushSendsTheRest()
    {
        Singleton.Instance.GetType();
        Run(1);
        // Flushing first sends whatever start-up queued, so only E1 to E3 remain and their timing
        // counts from here.
        FlurryCache.Flush();
        FlurryCache.LogEvent("E1", null);
        FlurryCache.LogEvent("E2", null);
        FlurryCache.LogEvent("E3", null);
        RunUntil(() => LogHas("CFlurry.LogEvent(E1)"));
        // E1 has just gone; 0.25 seconds later E2 is still held and after 0.5 it goes, one event
        // each half second.
        Engine.Tick(0.25f);
        Assert.False(LogHas("CFlurry.LogEvent(E2)"));
        Engine.Tick(0.25f);
        Assert.True(LogHas("CFlurry.LogEvent(E2)"));

        // Flush sends E3 at once, and the 30 frames that follow show the queue does not send it a
        // second time.
        FlurryCache.Flush();
        Assert.True(LogHas("CFlurry.LogEvent(E3)"));
        Run(30);
        Assert.Equal(1, LogCount("CFlurry.LogEvent(E3)"));
    }

    [Fact]
    public void EventsWaitDuringAMissionAfterTheTutorialAndGoInTheTutorialOrOnceGameplayEnded()
    {
        // Pass 0 has the tutorial unfinished, pass 1 finished; the flag is written before Restart
        // so the rebuilt Singleton reads it. Only pass 0's event goes out within one second of a
        // running mission.
        for (int tutorialDone = 0; tutorialDone < 2; tutorialDone++)
        {
            StorageManagerCached.Write("Tutorial.Completed", tutorialDone == 1);
            Restart();
            Singleton.MissionManager.EndLessManager.SetMissionAsActive(EndLessMissionType.Ground);
            Singleton.ObjectiveManager.CreateObjectiveByName(Singleton.MissionManager.ActiveMission.Objective);
            Singleton.MissionManager.LoadActiveMission();
            Run(1);
            FlurryCache.Flush();
            FlurryCache.LogEvent("IN_MISSION" + tutorialDone, null);
            Engine.Tick(0.5f);
            Engine.Tick(0.5f);
            Assert.Equal(tutorialDone == 0, LogHas("CFlurry.LogEvent(IN_MISSION" + tutorialDone));
        }

        // Ending gameplay releases the event held back in pass 1 within the next second.
        Singleton.OnGameplayEnd();
        Engine.Tick(0.5f);
        Engine.Tick(0.5f);
        Assert.True(LogHas("CFlurry.LogEvent(IN_MISSION1"));
    }

    [Fact]
    public void EachTutorialStepIsLoggedOnceEvenAfterARestartAndTheFirstThreePressesAfterTheTutorialAreLogged()
    {
        Singleton.Instance.GetType();
        // Three calls, the last after a quit and a reload of cached storage, give one Kontagent
        // line, so the logged step is remembered in storage and not only in memory.
        TutorialAnalytics.FirstMissionStart();
        TutorialAnalytics.FirstMissionStart();
        Engine.Quit();
        StorageManagerCached.Reload();
        TutorialAnalytics.FirstMissionStart();
        Assert.Equal(1, LogCount("Kontagent.LogEvent(TUTORIAL_STEP, [st1, 01First mission start,"));

        TutorialAnalytics.TutorialFinished();
        TutorialAnalytics.HookButtonsAfterTutorialFinished();
        Assert.True(LogHas("[st1, 16Tutorial finished,"));
        // Five buttons are pressed but only three click events are expected, for the first to the
        // third press.
        for (int i = 1; i <= 5; i++)
        {
            GameObject button = new GameObject("Button" + i);
            button.AddComponent<UIButton>();
            button.AddComponent<CompositeButton>();
            button.GetComponent<UIButton>().Press();
        }
        FlurryCache.Flush();
        Assert.True(LogHas("CFlurry.LogEvent(TUTORIAL_STEP, [Step, First mission start])"));
        Assert.True(LogHas("CFlurry.LogEvent(FIRST_CLICK_AFTER_TUTORIAL, [info, Button1])"));
        Assert.True(LogHas("CFlurry.LogEvent(THIRD_CLICK_AFTER_TUTORIAL, [info, Button3])"));
        Assert.Equal(3, LogCount("_CLICK_AFTER_TUTORIAL"));
    }

    [Fact]
    public void KontagentListsAlternateKeysAndValuesAndRevenueIsNotSentFromARootedDevice()
    {
        // Each named slot is followed by its value, with nulls written as empty, then the
        // dictionary's pairs: st1 a, st2 empty, st3 c, l 3, v empty, then k v.
        Zenmetor.Kontagent.Kontagent.LogEvent("E", "a", null, "c", 3, null, new Dictionary<string, string> { { "k", "v" } });
        Assert.True(LogHas("Kontagent.LogEvent(E, [st1, a, st2, , st3, c, l, 3, v, , k, v])"));
        VideoAdsAnalyticsKontagent.LogClose();
        Assert.True(LogHas("Kontagent.LogEvent(CLOSE, [st1, ADCOLONY, st2, BUTTON, st3, , l, 0, v, ])"));
        Singleton.Player.AddXp(1000);
        VideoAdsAnalyticsKontagent.LogWatchVideo();
        // The l slot carries the player level: 0 before any XP, then whatever level 1000 XP gives.
        Assert.True(LogHas("Kontagent.LogEvent(WATCH_VIDEO, [st1, ADCOLONY, st2, BUTTON, st3, , l, " + Singleton.Player.Level + ", v, ])"));

        Zenmetor.Kontagent.Kontagent.RevenueTracking(199);
        AJavaTools.DeviceInfo.Rooted = true;
        // The finally resets the rooted flag so a failing call cannot leave later tests on a
        // rooted device.
        try
        {
            Zenmetor.Kontagent.Kontagent.RevenueTracking(299);
        }
        finally
        {
            AJavaTools.DeviceInfo.Rooted = false;
        }
        Assert.True(LogHas("Kontagent.RevenueTracking(199)"));
        Assert.False(LogHas("Kontagent.RevenueTracking(299)"));
    }

    [Fact]
    public void AppTrackingSendsTheHighestMilestoneOnceCountsActiveTimeKeepsItAndRemovesItselfAfterTheHour()
    {
        Singleton.Instance.GetType();
        Run(1);
        // 35 active minutes pass both the 15 and 30 minute marks, yet only event_30, the highest,
        // is sent, and once.
        Engine.Tick(35 * 60f);
        Run(2);
        Assert.Equal(1, LogCount("MobileAppTracking.TrackAction(event_30)"));
        Assert.False(LogHas("event_15"));

        Engine.Pause(true);
        // An hour spent paused adds no active time, so the 60 minute mark is not reached.
        Engine.Tick(60 * 60f);
        Engine.Pause(false);
        Assert.False(LogHas("event_60"));

        Restart();
        // Active time survives the restart: 35 plus 24 minutes is 59, short of the hour, and one
        // more minute sends event_60 once, after which the helper object is gone.
        Engine.Tick(24 * 60f);
        Assert.False(LogHas("event_60"));
        Engine.Tick(60f);
        Assert.Equal(1, LogCount("MobileAppTracking.TrackAction(event_60)"));
        Run(1);
        Assert.Null(GameObject.Find("MobileAppTrackingHelper"));

        // On a later launch tracking still initializes, but the helper object is not created
        // again.
        Restart();
        Run(1);
        Assert.True(LogHas("MobileAppTracking.Init("));
        Assert.Null(GameObject.Find("MobileAppTrackingHelper"));
    }
}
