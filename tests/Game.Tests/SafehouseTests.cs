/*
 * Drives the safehouse hub through its prefab and scene components, checking player labels, the
 * special event button, the endless unlock badge, the challenge count badges, the exit prompt, and
 * the scene's background pictures and quality-dependent effects. Each test except the picture test
 * opens the screen through OpenSafehouse, which resets the shared quality parameter and the
 * completed-challenges list first. Children are then read by path with Child, On and Text.
 * Process-wide culture changes are put back in finally blocks.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;
using Zenmetor.AssetBundles;

/// <summary>The safehouse screen and its scene.</summary>
public class SafehouseTests : GameTest
{
    /// <summary>
    /// Sets QUALITY before anything is built, so quality-dependent setup sees it. It empties the
    /// shared completed-challenges list so badge counts start at zero and creates the
    /// BackgroundCamera object that later assertions look up. Then it instantiates the prefab,
    /// switches to the screen and runs one frame.
    /// </summary>
    private static SafehouseScreen OpenSafehouse(string quality = "HIGH")
    {
        Zenmetor.ABTesting.ABTesting.parameters.Set("QUALITY", quality);
        World.GetChallengesCompletedInGameplay().Clear();
        GameObject camera = new GameObject("BackgroundCamera");
        new GameObject("TiledBG").transform.parent = camera.transform;
        GameObject view = (GameObject)UnityEngine.Object.Instantiate(AssetBundles.Load("Assets/GUI/Prefabs/Safehouse/SafehouseScreen.prefab"));
        ScreensManager.Instance.SwitchScreen<SafehouseScreen>(null);
        Run(1);
        return view.GetComponent<SafehouseScreen>();
    }

    private static Transform Child(Component root, string path)
    {
        return root.transform.FindChild(path);
    }

    /// <summary>
    /// Reads the legacy active flag of the child found by path. A wrong path makes Child return
    /// null and throws before any assert runs.
    /// </summary>
    private static bool On(Component root, string path)
    {
        return Child(root, path).gameObject.active;
    }

    private static string Text(Component root, string path)
    {
        return Child(root, path).GetComponent<SpriteText>().Text;
    }

    [Fact]
    public void TheHubShowsThePlayerAndTheSpecialEventAndHooksItsButtons()
    {
        // 12345 is expected back as 12,345, so the cash label groups thousands with commas.
        Singleton.Stats.LifetimeEarnings = 12345;
        SafehouseScreen screen = OpenSafehouse();
        GameObject store = (GameObject)UnityEngine.Object.Instantiate(AssetBundles.Load("Assets/GUI/Prefabs/Store/StoreScreen.prefab"));

        Assert.Equal("Rookie", Text(screen, "RankNameLabel"));
        Assert.Equal("12,345", Text(screen, "Cash"));
        Assert.Equal("ASSAULT RIFLE", Text(screen, "FavoriteWeaponName"));
        Assert.Equal("Rank1", Child(screen, "RankIcon").GetComponent<MeshRenderer>().material.mainTexture.name);
        Assert.False(On(screen, "EndlessButton/UnlockedBadge"));
        Assert.True(On(screen, "Sale/Badges/Red"));
        Assert.False(On(screen, "EndlessButton"));
        Assert.True(On(screen, "EndlessSpecialButton"));
        // The timer must read ENDS IN with at least two hour digits, then two-digit minutes and
        // seconds.
        Assert.Matches(@"^ENDS IN \d{2,}:\d\d:\d\d$", Text(screen, "EndlessSpecialButton/Timer"));
        Assert.False(On(screen, "AchievementsButton"));
        // The iCloud button is scaled to zero rather than deactivated, so pressing it below still
        // works and must open an ICloudPopup under the screen.
        Assert.Equal(Vector3.zero, Child(screen, "ICloudButton").localScale);

        Child(screen, "LeaderboardsButton").GetComponent<UIButton>().Press();
        Child(screen, "AchievementsButton").GetComponent<UIButton>().Press();
        Child(screen, "ZenmetorChatButton").GetComponent<UIButton>().Press();
        Child(screen, "ICloudButton").GetComponent<UIButton>().Press();
        Assert.NotNull(screen.GetComponentInChildren<ICloudPopup>());
        Assert.True(LogHas("show leaderboards") && LogHas("show achievements") && LogHas("ZenmetorChat.Start()"));
        // The static Facebook chat helper must open the configured chat link through
        // Application.OpenURL.
        SafehouseScreen.ShowFacebookChat();
        Assert.True(LogHas("Application.OpenURL(" + DynamicConfig.FacebookChatLink + ")"));

        // Pressing the store button must open the store on its currency group and hide the
        // safehouse and the camera's Background. Within two frames that group's button must start
        // shrinking. GoBack must reactivate the safehouse.
        Child(screen, "Right/StoreButton").GetComponent<UIButton>().Press();
        Assert.True(store.active);
        Assert.Equal("currency", store.GetComponentInChildren<CK2DVStoreFrontItemContainer>().CurGroup.id);
        Run(2);
        Assert.True(store.transform.FindChild("StoreFrontView/Groups/currency").localScale.x < 1f);
        Assert.False(screen.gameObject.active);
        Assert.False(GameObject.Find("BackgroundCamera").transform.FindChild("Background").gameObject.active);
        ScreensManager.Instance.GoBack();
        Assert.True(screen.gameObject.active);

        // After the close button and one frame, the special event button opens a popup whose
        // StartButton loads the EndlessSpecial level after another frame.
        Utils.FindComponent<UIButton>(screen.gameObject, "CloseButton").Press();
        Run(1);
        Child(screen, "EndlessSpecialButton").GetComponent<UIButton>().Press();
        Utils.FindComponent<UIButton>(GameObject.Find("PopupWindow"), "StartButton").Press();
        Run(1);
        Assert.Equal("EndlessSpecial", Application.loadedLevelName);
    }

    [Fact]
    public void TheEndlessLockAndTheNewCountBadgesFollowTheirRules()
    {
        // Touching Instance creates the singleton before its event list is edited. The first event
        // is moved a day ahead so none is running and the plain Endless button shows.
        Singleton.Instance.GetType();
        EndlessSpecial.Events.GetItem(0).Timing.Start = DateTime.UtcNow.AddDays(1);
        SafehouseScreen screen = OpenSafehouse();
        new GameObject("GUI").AddComponent<MissionsScreen>();
        Assert.True(On(screen, "EndlessButton"));
        Assert.False(On(screen, "EndlessSpecialButton"));
        // Each value is the expected badge state before the step. Writing
        // HasSeenEndlessOnUnlockLevel as false turns the badge on, and writing WasModesUnlocked as
        // true turns it off. The screen picks each change up after a round trip to MissionsScreen
        // and back.
        foreach (bool locked in new[] { false, true, false })
        {
            Assert.Equal(locked, On(screen, "EndlessButton/UnlockedBadge"));
            StorageManagerCached.WriteCached(locked ? "Endless.WasModesUnlocked" : "Endless.HasSeenEndlessOnUnlockLevel", locked);
            ScreensManager.Instance.SwitchScreen<MissionsScreen>(null);
            ScreensManager.Instance.GoBack();
        }

        string badges = "Right/ChallengesButton/BadgeOffset/AvailCountOffset/";
        Assert.False(On(screen, badges + "RedBadge1") || On(screen, badges + "RedBadge2"));
        // Counts 1 to 9 go in RedBadge1 and its AvailableCount1. At 10, RedBadge2 with
        // AvailableCount2 takes over and the other badge must be off. ResetNewIcons is called
        // after each added challenge so the count refreshes.
        for (int i = 1; i <= 10; i++)
        {
            World.GetChallengesCompletedInGameplay().Add(new Challenge("c" + i, "C", true));
            SafehouseScreen.ResetNewIcons();
            string badge = badges + (i < 10 ? "RedBadge1" : "RedBadge2");
            Assert.True(On(screen, badge) && !On(screen, badges + (i < 10 ? "RedBadge2" : "RedBadge1")));
            Assert.Equal(i.ToString(), Text(screen, badge + "/AvailableCount" + (i < 10 ? 1 : 2)));
        }
        // The list is shared static state, so it is emptied for later tests.
        World.GetChallengesCompletedInGameplay().Clear();
    }

    [Fact]
    public void AnExpiredEventBringsThePlainEndlessButtonBackAndTheExitPromptQuitsHalfASecondAfterYes()
    {
        SafehouseScreen screen = OpenSafehouse();
        // Ending the running event a second ago makes the next frame drop it, which brings back
        // the plain Endless button.
        Singleton.MissionManager.EndLessManager.SpecialEvent.Timing.End = DateTime.UtcNow.AddSeconds(-1);
        Run(1);
        Assert.Null(Singleton.MissionManager.EndLessManager.SpecialEvent);
        Assert.True(On(screen, "EndlessButton"));
        Assert.False(On(screen, "EndlessSpecialButton"));

        screen.ExitPromptShow();
        GameObject.Find("ExitGamePrompt(Clone)").transform.FindChild("YesButton").GetComponent<UIButton>().Press();
        // Fourteen frames after Yes the game must not yet have asked to quit, and two more must
        // finish the delay, which pins where the delay ends.
        Run(14);
        Assert.False(Engine.QuitRequested);
        Run(2);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void TheSceneNeverShowsTheSameBackPictureTwiceInARowAlsoOnACommaDecimalDevice()
    {
        Zenmetor.ABTesting.ABTesting.parameters.Set("QUALITY", "HIGH");
        string previous = null;
        CultureInfo culture = CultureInfo.CurrentCulture;
        // fr-FR uses a comma as decimal separator; the original culture is restored in finally so
        // later tests are unaffected.
        CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
        try
        {
            for (int i = 0; i < 4; i++)
            {
                // Each pass builds a fresh scene and requires a back picture different from the
                // previous pass. Its shadow texture must be named like the picture with Back
                // replaced by Shadow. The scene is then destroyed, with a growing number of frames
                // before the next pass.
                GameObject scene = new GameObject("SafeHouseScene");
                scene.AddComponent<SafeHouseScene>();
                Transform view = scene.transform.FindChild("Safehouse2D(Clone)");
                string picture = view.FindChild("PlanesPosition/SHPlane1").GetComponent<MeshRenderer>().material.mainTexture.name;
                Assert.NotEqual(previous, picture);
                Assert.Equal(picture.Replace("Back", "Shadow"), view.FindChild("PlanesShadowPosition/SHPlaneShadow1").GetComponent<MeshRenderer>().material.mainTexture.name);
                previous = picture;
                UnityEngine.Object.Destroy(scene);
                Run(i + 1);
            }
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void WithoutGUIEffectsShadowSmokeAndGlowAreDestroyed()
    {
        // With LOW quality the shadow planes, both particle systems and the camera glow must be
        // gone while the picture planes stay active.
        SafehouseScreen screen = OpenSafehouse("LOW");
        GameObject scene = new GameObject("SafeHouseScene");
        scene.AddComponent<SafeHouseScene>();
        Run(1);
        Transform view = scene.transform.FindChild("Safehouse2D(Clone)");
        Assert.True(view.FindChild("PlanesPosition").gameObject.active);
        Assert.Null(view.FindChild("PlanesShadowPosition"));
        Assert.Null(view.FindChild("Particle System front"));
        Assert.Null(view.FindChild("Particle System Back"));
        Assert.Null(GameObject.Find("BackgroundCamera").transform.FindChild("Background/Glow"));
    }
}
