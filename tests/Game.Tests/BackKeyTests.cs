/*
 * Presses the back key in several game states and checks what follows through Android calls, the
 * engine log, pausing and which objects remain. The tests cover the tutorial, a running mission,
 * the revive prompt, going back through safehouse screens, and stacked popups over mission and
 * endless results.
 */
using UnityEngine;
using Xunit;

/// <summary>The back key, as Singleton.Update handles its key-up.</summary>
public class BackKeyTests : GameTest
{
    /// <summary>
    /// The Android call that quitting produces; finding it in the call list means back exited the
    /// game.
    /// </summary>
    private const string ExitGame = "com.unity3d.player.UnityPlayer.currentActivity.ExitGame()";

    /// <summary>
    /// Clearing the calls and the log first makes each assertion see only this press's effects; the
    /// key-up is handled during the one frame run.
    /// </summary>
    private static void Back()
    {
        AndroidJavaObject.Calls.Clear();
        Engine.Log.Clear();
        Input.SetKeyUp(KeyCode.Escape);
        Run(1);
    }

    /// <summary>
    /// The flag is written and level 0 reloaded so the rebuilt Singleton starts with the tutorial
    /// done.
    /// </summary>
    private static void FinishTutorial()
    {
        StorageManagerCached.WriteCached("Tutorial.Completed", true);
        Application.LoadLevel(0);
        Run(1);
    }

    /// <summary>
    /// The z position sets the order in which back closes popups: the lowest z goes first.
    /// </summary>
    private static PopupWindow Popup(string name, float z)
    {
        PopupWindow window = PopupsManager.CreateOKPopupWindow(name, name, null, false);
        window.transform.position = new Vector3(0f, 0f, z);
        return window;
    }

    [Fact]
    public void BackExitsTheTutorialPausesAMissionIntoSettingsAndClosingThemResumes()
    {
        Singleton.Instance.GetType();
        Run(1);
        // Before the tutorial is finished, back quits the game.
        Back();
        Assert.Contains(ExitGame, AndroidJavaObject.Calls);

        FinishTutorial();
        Singleton.MissionManager.EndLessManager.SetMissionAsActive(EndLessMissionType.Ground);
        Singleton.MissionManager.LoadActiveMission();
        Run(1);
        // With a HUD in a running mission, back pauses the world and its sounds and opens Options
        // without quitting; a second back closes them and resumes.
        new GameObject("HUD").AddComponent<HUD_Controls>();
        Back();
        Assert.True(World.IsPaused);
        Assert.True(World.PlayerController.SoundsPaused);
        Assert.NotNull(Object.FindObjectOfType(typeof(Options)));
        Assert.Empty(AndroidJavaObject.Calls);

        Back();
        Assert.Null(Object.FindObjectOfType(typeof(Options)));
        Assert.Null(Object.FindObjectOfType(typeof(PopupWindow)));
        Assert.False(World.IsPaused);
    }

    [Fact]
    public void BackDiesAtTheRevivePromptGoesBackAScreenAndExitsFromTheSafehouse()
    {
        FinishTutorial();
        GameObject hud = new GameObject("HUD");
        hud.AddComponent<HUD_Controls>();
        GameObject regular = new GameObject("Regular");
        regular.transform.parent = hud.transform;
        // A DieButton under HUD/Regular stands for the revive prompt; back there hides Regular,
        // leaves the world unpaused and loads the GUI level.
        new GameObject("DieButton").AddComponent<UIButton>().transform.parent = regular.transform;
        Singleton.MissionManager.EndLessManager.SetMissionAsActive(EndLessMissionType.Ground);
        Back();
        Assert.False(regular.active);
        Assert.False(World.IsPaused);
        Assert.True(LogHas("LoadLevel(GUI)"));
        Run(2);

        GameObject camera = new GameObject("BackgroundCamera");
        new GameObject("TiledBG").transform.parent = camera.transform;
        Object.Instantiate(Zenmetor.AssetBundles.AssetBundles.Load("Assets/GUI/Prefabs/Safehouse/SafehouseScreen.prefab"));
        GameObject missions = new GameObject("Missions");
        missions.AddComponent<MissionsScreen>();
        missions.transform.parent = new GameObject("GUI").transform;
        new GameObject("BackButton").AddComponent<UIButton>().transform.parent = missions.transform;
        // Switching to Safehouse then Missions leaves a screen to return to: the first back hides
        // Missions without quitting, the second, from the safehouse, quits.
        ScreensManager.Instance.SwitchScreen<SafehouseScreen>(null);
        ScreensManager.Instance.SwitchScreen<MissionsScreen>(null);
        Run(1);
        Back();
        Assert.False(missions.active);
        Assert.Empty(AndroidJavaObject.Calls);
        Back();
        Assert.Contains(ExitGame, AndroidJavaObject.Calls);
    }

    [Fact]
    public void WithPopupsOpenBackClosesTheTopmostConfirmsAMissionResultUnlessRateMeIsUpOrLeavesEndlessResults()
    {
        Singleton.Instance.GetType();
        // B has the lowest z and is closed first, then C, then A.
        PopupWindow a = Popup("A", -10f), b = Popup("B", -30f), c = Popup("C", -20f);
        Back();
        Assert.True(b == null && a != null && c != null);

        new GameObject("MissionResult").AddComponent<MissionResult>();
        GameObject rateMe = new GameObject("RateMe");
        rateMe.AddComponent<RateMePopupWindow>();
        // With a mission result up, back closes the top popup; while RateMe is also up it loads no
        // level, and once RateMe is gone the next back also loads the GUI level.
        Back();
        Assert.True(c == null && a != null);
        Assert.False(LogHas("LoadLevel"));
        Object.Destroy(rateMe);
        Run(1);
        Back();
        Assert.True(a == null);
        Assert.True(LogHas("LoadLevel(GUI)"));
        Run(2);

        Popup("D", -10f);
        // A won endless result makes back load the GUI level and log a store button press.
        new GameObject("EndlessResults").AddComponent<EndlessResultsPopup>().isWin = true;
        Back();
        Assert.True(LogHas("LoadLevel(GUI)") && LogHas("STORE_BUTTON_PRESSED"));
    }
}
