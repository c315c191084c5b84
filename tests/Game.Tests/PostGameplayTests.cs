/*
 * Plays out the screens after a mission. A run is ended through the Singleton, then a
 * PostGameplayEvents object is created, which opens the queued popups on its first frame. Buttons
 * are pressed in order, and the engine log is checked for the LoadLevel that follows once the last
 * popup closes. Special event runs store a best score that decides which results page and rewards
 * are shown.
 */
using UnityEngine;
using Xunit;

/// <summary>The popups after a mission and what follows once the last one closes.</summary>
public class PostGameplayTests : GameTest
{
    private static void EndSpecialRun(int score)
    {
        // Picks the first special event and starts it; the best score is cached before gameplay
        // ends so the results screen reads it.
        Singleton.MissionManager.EndLessManager.SpecialEvent = EndlessSpecial.Events.GetItem(0);
        Singleton.StartSpecialEvent();
        Run(1);
        StorageManagerCached.WriteCached("EndlessSpecialEvent_BestScore", score);
        Singleton.OnGameplayEnd();
    }

    private static void OpenPostGameplay()
    {
        GameObject post = new GameObject("PostGameplayEvents");
        post.AddComponent<Music>();
        post.AddComponent<PostGameplayEvents>();
        // Clearing the log means later LoadLevel checks see only this screen's actions.
        Engine.Log.Clear();
        Run(1);
    }

    private static UIButton Button(string content, string path)
    {
        return GameObject.Find(content).transform.FindChild(path).GetComponent<UIButton>();
    }

    [Fact]
    public void SpecialEventResultsShowTheScoreAndTryAgainRetriesTheEventOnceTheWindowHasClosed()
    {
        EndSpecialRun(1500);
        OpenPostGameplay();

        Assert.Single(Object.FindObjectsOfType(typeof(PopupWindow)));
        Transform results = GameObject.Find("SpecialEventResults(Clone)").transform;
        // The score is shown with a thousands separator.
        Assert.Equal("SCORE 1,500", results.FindChild("Score/ScoreNumber").GetComponent<SpriteText>().Text);
        Assert.NotNull(results.FindChild("Results1/Reward1"));
        Assert.False(results.FindChild("Results2").gameObject.active);
        Button("SpecialEventResults(Clone)", "Results1/NextButton").Press();
        Assert.True(results.FindChild("Results2").gameObject.active);
        Assert.False(results.FindChild("Results1").gameObject.active);

        Button("SpecialEventResults(Clone)", "Results2/TryAgainButton").Press();
        // Try again loads the event scene only on the next frame, once the window has closed, and
        // then clears the retry flag.
        Assert.False(LogHas("LoadLevel"));
        Run(1);
        Assert.True(LogHas("LoadLevel(EndlessSpecial)"));
        Assert.False(Singleton.ShouldTryAgainSpecialEvent);
    }

    private static int OpenPopups()
    {
        return Object.FindObjectsOfType(typeof(PopupWindow)).Length;
    }

    private static void PressOK(string content)
    {
        // The OK button is searched for from the content's parent, which is the popup window.
        Utils.FindComponent<UIButton>(GameObject.Find(content).transform.parent.gameObject, "OKButton").Press();
        // Two frames let the window close and the next popup open.
        Run(2);
    }

    [Fact]
    public void AGameplaysPopupsShowOnceEachCountedAndTheLevelUpThenTheMenusFollowTheLastOneClosed()
    {
        // Challenges are added before and after the mission loads, and 900 XP adds a level up that
        // is shown last, after the other popups close.
        World.GetChallengesCompletedInGameplay().Add(new Challenge("kills", "Kill 50 enemies", true));
        Singleton.MissionManager.EndLessManager.SetMissionAsActive(EndLessMissionType.Ground);
        Singleton.ObjectiveManager.CreateObjectiveByName(Singleton.MissionManager.ActiveMission.Objective);
        Singleton.MissionManager.LoadActiveMission();
        Run(1);
        World.GetChallengesCompletedInGameplay().Add(new Challenge("headshots", "Kill 10 enemies with headshots", true));
        Singleton.Player.AddXp(900);
        Singleton.OnGameplayEnd();
        OpenPostGameplay();
        Assert.Equal(3, OpenPopups());

        Button("FKCLevelupWindow(Clone)", "OkButton").Press();
        Run(2);
        PressOK("ChallengeCompleteDialog(Clone)");
        Assert.Equal(2, OpenPopups());
        PressOK("FrequentKillerClub(Clone)");
        Assert.Equal(1, OpenPopups());
        Assert.Equal("LEVEL UP!", Utils.FindComponent<SpriteText>(GameObject.Find("PopupWindow"), "Title").Text);
        Assert.False(LogHas("LoadLevel"));
        Utils.FindComponent<UIButton>(GameObject.Find("PopupWindow"), "OKButton").Press();
        Run(1);
        // Closing the last popup loads the GUI scene.
        Assert.True(LogHas("LoadLevel(GUI)"));

        // Opening the screen a second time shows nothing, because each popup is shown once.
        OpenPostGameplay();
        Assert.Equal(0, OpenPopups());
    }

    [Fact]
    public void WithoutRewardsTheGrandPrizeOpensAtOnceAndContinuingEndlessPlayComesBeforeTheRetry()
    {
        // A score of 0 earns no rewards, so page 2 with the grand prize opens at once.
        EndSpecialRun(0);
        OpenPostGameplay();
        Transform results = GameObject.Find("SpecialEventResults(Clone)").transform;
        Assert.True(results.FindChild("Results2/GrandPrize").gameObject.active);
        Assert.False(results.FindChild("Results1").gameObject.active);

        // With endless continuation set, try again clears that flag and keeps the retry flag for
        // the next load.
        Singleton.ShouldContinueEndlessGameplay = true;
        Button("SpecialEventResults(Clone)", "Results2/TryAgainButton").Press();
        Run(1);
        Assert.True(LogHas("LoadLevel(EndlessSpecial)"));
        Assert.False(Singleton.ShouldContinueEndlessGameplay);
        Assert.True(Singleton.ShouldTryAgainSpecialEvent);
    }

    [Fact]
    public void WithTheGrandPrizeObtainedNextBecomesOKAndClosesTheResults()
    {
        // At 20000 the grand prize is already obtained, so page 1's Next button reads OK, closes
        // the results and loads GUI.
        EndSpecialRun(20000);
        OpenPostGameplay();
        Transform results = GameObject.Find("SpecialEventResults(Clone)").transform;
        Assert.False(results.FindChild("Results2").gameObject.active);
        Assert.Equal("OK", results.FindChild("Results1/NextButton/Caption").GetComponent<SpriteText>().Text);
        Button("SpecialEventResults(Clone)", "Results1/NextButton").Press();
        Run(1);
        Assert.True(LogHas("LoadLevel(GUI)"));
    }
}
