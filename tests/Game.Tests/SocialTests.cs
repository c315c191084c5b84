/*
 * Checks Singleton's handlers for Facebook login, video ad awards, and Play Games connection and
 * leaderboard events, raised through the doubles' event methods. The constructor resets the shared
 * state every test starts from: the singleton exists, a failed login has been raised, FBlogin is
 * off and the log is empty. LogHas therefore only sees this test's output.
 */
using UnityEngine;
using Xunit;
using Zenmetor.Plugins.AAds;
using Zenmetor.Plugins.ASocial;
using Status = Zenmetor.Plugins.ASocial.FacebookEventArgs.FaceBookLoginStatus;
using Board = System.Collections.Generic.List<Zenmetor.Plugins.ASocial.PlayGameServices.RetrievedTopLeaderboard>;

/// <summary>Social and video ads (Singleton's Facebook, video ads, leaderboard and Play Games handlers).</summary>
public class SocialTests : GameTest
{
    public SocialTests()
    {
        Singleton.Instance.GetType();
        Login(Status.FAILED);
        Singleton.FBlogin = false;
        Engine.Log.Clear();
    }

    private static void Login(Status status)
    {
        Facebook.RaiseLogin(new FacebookEventArgs(status));
    }

    [Fact]
    public void PlayGamesConnectionShowsTheControllerBesideTheRightButton()
    {
        // With Play Games supported, opening the safehouse creates both the sign-in button and the
        // signed-in controller.
        PlayGameServices.Supported = true;
        Transform screen = CloudSaveTests.Safehouse();
        GameObject button = GameObject.Find("GPButton(Clone)");
        GameObject controller = GameObject.Find("GPlusController(Clone)");
        Vector3 moreGames = screen.FindChild("MoreGamesButton").localPosition;

        PlayGameServices.IsSignedIn = true;
        // On connect the controller replaces the button and is parented to the screen at
        // MoreGamesButton plus (34, 30, 0). On disconnect the button returns at LeaderboardsButton
        // plus (28, 30, 0). The login state is reset at the end.
        PlayGameServices.Raise("onConnectedToPGSHandler", System.EventArgs.Empty);
        Assert.True(controller.active);
        Assert.False(button.active);
        Assert.Same(screen, controller.transform.parent);
        Assert.Equal(moreGames + new Vector3(34f, 30f, 0f), controller.transform.localPosition);

        Login(Status.CONNECTED);
        PlayGameServices.IsSignedIn = false;
        PlayGameServices.Raise("onDisconnectedFromPGSHandler", System.EventArgs.Empty);
        Assert.True(button.active);
        Assert.False(controller.active);
        Assert.Equal(screen.FindChild("LeaderboardsButton").localPosition + new Vector3(28f, 30f, 0f), button.transform.localPosition);
        Login(Status.FAILED);
    }

    [Fact]
    public void VideoAdsAwardCreditsEveryRewardAndShowsOnePopup()
    {
        // After a return to the boot scene, only the new Singleton's handlers are left.
        Singleton.Instance.MainReset();
        Run(1);
        int hard = Singleton.Player.HardCurrency;
        // The rewards of 3, 4 and 5 add up to the event's 12. The balance must rise by 12 exactly
        // once, and a single popup must show that amount.
        VideoAds.RaiseAwarded(new VideoAdsAwardEventArgs(new[] { new VideoAdsReward("adcolony", "credits", 3), new VideoAdsReward("flurry", "credits", 4), new VideoAdsReward(null, "credits", 5) }, 12));
        Assert.Equal(hard + 12, Singleton.Player.HardCurrency);
        PopupWindow[] popups = (PopupWindow[])Object.FindObjectsOfType(typeof(PopupWindow));
        Assert.Single(popups);
        Assert.Equal("You received 12 Credits for watching video", popups[0].transform.FindChild("Text").GetComponent<SpriteText>().Text);
    }

    [Fact]
    public void FacebookLoginPostsOnlyWhenAskedAndLeaderboardListsAreKeptByBoardId()
    {
        // Without FBlogin a connect only logs success. With it, a cancel still posts nothing, and
        // the next connect posts the link with the post caption.
        Login(Status.CONNECTED);
        Assert.True(LogHas("Facebook login success!!!"));
        Assert.False(LogHas("Facebook.Post"));
        Singleton.FBlogin = true;
        Login(Status.CANCELLED);
        Assert.True(LogHas("Facebook login cancelled!!!"));
        Assert.False(LogHas("Facebook.Post"));
        Login(Status.CONNECTED);
        Assert.True(LogHas("link, http://links.example/facebook/app, caption, " + FacebookManager.post_caption));
        Login(Status.FAILED);

        // Each result list must be stored by reference under its board id, and an unknown board id
        // must leave all three untouched.
        Board assault = new Board(), sniper = new Board(), combined = new Board();
        Scores(InAppPurchaseTests.GameLiteral("_BOARD_ASSAULT_SCORE"), assault);
        Scores(InAppPurchaseTests.GameLiteral("_BOARD_SNIPER_SCORE"), sniper);
        Scores(InAppPurchaseTests.GameLiteral("_BOARD_COMBINED_SCORE"), combined);
        Scores("OTHER_BOARD", new Board());
        Assert.Same(assault, Singleton.as_leaderboards);
        Assert.Same(sniper, Singleton.ss_leaderboards);
        Assert.Same(combined, Singleton.cs_leaderboards);
    }

    /// <summary>
    /// Raises the Play Games leaderboard retrieval event with the given board id and result list.
    /// </summary>
    private static void Scores(string board, Board list)
    {
        PlayGameServices.Raise("onLeaderboardScoresRetrievalCompleteHandler", new RetrievedTopScoresLeaderboardArgs { mLeaderboardID = board, mLeaderboards = list });
    }
}
