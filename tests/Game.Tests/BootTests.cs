/*
 * Boots the game from the boot scene and checks where it ends: the device path downloads the
 * content, builds the game services and reaches Intro, while the editor path reaches Intro without
 * caching configs. Other tests cover the notifications prompt on a second run, the connection
 * popup when a config cannot be had, the forced update popup, the Singleton's teardown when level
 * 0 reloads, and a pause writing the save file.
 */
using System.IO;
using System.Xml;
using UnityEngine;
using Xunit;

/// <summary>The boot (the device and editor paths) and the game services' start and teardown.</summary>
public class BootTests : GameTest
{
    /// <summary>
    /// Reads a stat's value attribute from Configs/XML/Player.xml, so the expected starting values
    /// follow the config file instead of being written into the test.
    /// </summary>
    private static int PlayerStat(string name)
    {
        XmlDocument doc = new XmlDocument();
        doc.Load(Path.Combine(Application.dataPath, "Configs/XML/Player.xml"));
        return int.Parse(doc.SelectSingleNode("player/playerStats/" + name).Attributes["value"].Value);
    }

    private static SpriteText PopupText(string popupName, string child)
    {
        return GameObject.Find(popupName).transform.FindChild(child).GetComponent<SpriteText>();
    }

    [Fact]
    public void DeviceBootDownloadsTheContentBuildsTheGameServicesAndAsksForIntro()
    {
        LoadBootScene();
        // The loading bar already shows a download text child once the boot scene is loaded.
        Assert.NotNull(((LoadingBar)Object.FindObjectOfType(typeof(LoadingBar))).transform.FindChild("DownloadTextZHS(Clone)"));
        RunUntil(() => Application.loadedLevelName == "Intro");

        Assert.True(Singleton.Created);
        // The Stores config sits at its configs cache path, where the content update copied it.
        Assert.True(File.Exists(Utils.GetConfigsCachePath("Stores")));
        Assert.NotEmpty(Singleton.ShopConfig.items);
        Assert.Equal(PlayerStat("defaultSoftCurrency"), Singleton.Player.SoftCurrency);
        Assert.Equal(PlayerStat("defaultHardCurrency"), Singleton.Player.HardCurrency);
        Assert.Equal(PlayerStat("primaryWeaponId"), Singleton.Player.PrimaryWeaponId);
        // A first run shows no notifications prompt.
        Assert.Null(GameObject.Find("NotificationsPrompt(Clone)"));
    }

    /// <summary>
    /// Reloads level 0 and resets the engine and session as a new process would, then points
    /// persistent data at the given folder, which holds that device's saved settings, before
    /// booting to Intro.
    /// </summary>
    private static void NewProcessOn(string persistentDataPath)
    {
        Application.LoadLevel(0);
        Run(1);
        Engine.Reset();
        AJavaTools.Util.ResetSession();
        Application.persistentDataPath = persistentDataPath;
        LoadBootScene();
        RunUntil(() => Application.loadedLevelName == "Intro");
    }

    [Fact]
    public void SecondRunAsksForNotificationsAndWaitsForTheAnswerWhichLaterRunsKeep()
    {
        LoadBootScene();
        RunUntil(() => Application.loadedLevelName == "Intro");
        Application.LoadLevel(0);
        Run(1);
        // Only the session is reset, so the next boot counts as a second run on the same data.
        AJavaTools.Util.ResetSession();

        LoadBootScene();
        RunUntil(() => GameObject.Find("NotificationsPrompt(Clone)") != null);
        // For 30 frames the boot stays short of Intro while the prompt waits for an answer.
        Run(30);
        Assert.NotEqual("Intro", Application.loadedLevelName);

        GameObject.Find("NotificationsPrompt(Clone)").transform.FindChild("NoButton").GetComponent<UIButton>().Press();
        RunUntil(() => Application.loadedLevelName == "Intro");
        // No turns notifications off both in the notification manager and in the game options.
        Assert.False(ANotificationManager.IsEnabled());
        Assert.False(Singleton.GameOptions.NotificationsEnable.Get());

        // The answer is the device's. A new process on a fresh device starts with notifications
        // on; one on this device keeps the No.
        string device = Application.persistentDataPath;
        NewProcessOn(device + "-other");
        Assert.True(Singleton.GameOptions.NotificationsEnable.Get());
        NewProcessOn(device);
        Assert.False(Singleton.GameOptions.NotificationsEnable.Get());
    }

    [Fact]
    public void AConfigThatCannotBeHadShowsTheConnectionPopupWhoseCloseReloadsTheBootScene()
    {
        // The content folder gets every config except Waves.xml, so the update fails on reaching
        // that file and calls OnFail.
        string source = Path.Combine(Application.temporaryCachePath, "server");
        Directory.CreateDirectory(Path.Combine(source, "Configs/XML"));
        foreach (string file in Directory.GetFiles(Path.Combine(Application.dataPath, "Configs/XML")))
        {
            if (Path.GetFileName(file) != "Waves.xml")
            {
                File.Copy(file, Path.Combine(source, "Configs/XML", Path.GetFileName(file)));
            }
        }
        Zenmetor.DynamicContentPipeline.DynamicContent.ContentSource = source;

        LoadBootScene();
        Run(2);
        RunUntil(() => GameObject.Find("BootPopup") != null);
        Assert.Equal("INTERNET CONNECTION IS LOST", PopupText("BootPopup", "Title").Text);
        // The connection popup offers only OK, with no close button.
        Assert.Null(GameObject.Find("BootPopup").transform.FindChild("CloseButton"));

        Engine.Log.Clear();
        GameObject.Find("BootPopup").transform.FindChild("OKButton").GetComponent<UIButton>().Press();
        Run(2);
        // OK reloads the boot scene, which tears the Singleton down.
        Assert.True(LogHas("LoadLevel(Boot)"));
        Assert.False(Singleton.Created);

        // A failure before any bundle is had is a lost connection too, not a lack of space.
        LoadBootScene();
        Run(1);
        // With no bundle info listed yet, OnFail is called directly to fail before any bundle is
        // had.
        Assert.Empty(Zenmetor.DynamicContentPipeline.DynamicContent.AssetBundlesIndexInfo.assetBundleInfo);
        Zenmetor.DynamicContentPipeline.DynamicContent.OnFail(new IOException("no index"));
        Assert.Equal("INTERNET CONNECTION IS LOST", PopupText("BootPopup", "Title").Text);
    }

    [Fact]
    public void ObsoleteVersionShowsTheUpdatePopupAndADeprecatedOneGoesOn()
    {
        // An obsolete version asks for an update before any content; the popup's UPDATE button
        // opens the URL GetUpdateURL gives.
        Zenmetor.DynamicContentPipeline.ForcedUpdate.State = Zenmetor.DynamicContentPipeline.ForcedUpdateState.Obsolete;
        LoadBootScene();
        Run(2);
        RunUntil(() => GameObject.Find("BootPopup") != null);
        Assert.Equal("NEW UPDATE AVAILABLE!", PopupText("BootPopup", "Title").Text);
        Assert.Equal("UPDATE", GameObject.Find("BootPopup").GetComponent<Popup>().OKButton.GetComponent<CompositeButton>().GetComponentInChildren<SpriteText>().Text);
        GameObject.Find("BootPopup").GetComponent<Popup>().OKButton.Press();
        Assert.True(LogHas("Application.OpenURL(" + Zenmetor.DynamicContentPipeline.ForcedUpdate.GetUpdateURL() + ")"));

        Application.LoadLevel(0);
        Run(1);
        Zenmetor.DynamicContentPipeline.ForcedUpdate.State = Zenmetor.DynamicContentPipeline.ForcedUpdateState.Deprecated;
        LoadBootScene();
        // Reaching Intro shows a deprecated version does not stop the boot: the content update was
        // not left waiting on its resolver.
        RunUntil(() => Application.loadedLevelName == "Intro");
    }

    [Fact]
    public void EditorBootSkipsTheDeviceContentUpdateAndStillReachesIntro()
    {
        LoadBootScene(editor: true);
        // The joined log is the failure message, showing what went wrong if a popup appears.
        Assert.True(GameObject.Find("BootPopup") == null, string.Join("\n", Engine.Log));

        RunUntil(() => Application.loadedLevelName == "Intro");
        Assert.True(Singleton.Created);
        // The editor path copies no configs to the cache, yet the shop config is still loaded.
        Assert.False(File.Exists(Utils.GetConfigsCachePath("Stores")));
        Assert.NotEmpty(Singleton.ShopConfig.items);
    }

    [Fact]
    public void BootSceneReloadTearsTheSingletonDownAndTheNextAccessBuildsANewOne()
    {
        Singleton first = Singleton.Instance;
        // The object is kept so that, after the reload, Unity's == can report it destroyed by
        // comparing it with null.
        GameObject kept = first.gameObject;
        Assert.Same(first, Singleton.Instance);

        Application.LoadLevel(0);
        Run(1);

        Assert.False(Singleton.Created);
        Assert.True(kept == null);
        // After the teardown, the next access builds a new Singleton with its player and shop
        // config.
        Singleton second = Singleton.Instance;
        Assert.NotSame(first, second);
        Assert.NotNull(Singleton.Player);
        Assert.NotNull(Singleton.ShopConfig);
    }

    [Fact]
    public void PauseFlushesCachedStorageAndTheDebugDecoratorMarksStrings()
    {
        // An empty file of this name in persistent data turns on the debug string decorator, which
        // wraps an untranslated id as shown.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "localization_decorate_strings.txt"), string.Empty);
        Singleton.Instance.GetType();
        Assert.Equal("#^NO_SUCH_ID^^#", Zenmetor.Localization.Strings.GetString("NO_SUCH_ID"));

        Singleton.Player.AddSoftCurrency(5, Player.CurrencySource.Cheats);
        // The currency change is not written to the save file at once; pausing the engine writes
        // it.
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "save")));
        Engine.Pause(true);
        Assert.Contains("Player.SoftCurrency", File.ReadAllText(Path.Combine(Application.persistentDataPath, "save")));
    }
}
