/*
 * Exercises cloud save from four sides: the boot scene's sign-in alert, the safehouse cloud popup,
 * ICloud used directly, and Singleton's handling of cloud conflicts. The tests steer each path by
 * setting static fields on the cloud service, the file manager and the alert helper, such as
 * Supported, IsSignedIn, CloudSave, Unanswered and LastAlert. They then check the calls that those
 * classes record in Engine.Log. Alerts are answered by sending the button code to the alert's
 * target object and method; "-1" accepts and "-2" declines in these tests.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using Zenmetor.Plugins.ASocial;

/// <summary>Cloud save (ICloud and its popup, Singleton's cloud load and conflict, Boot's sign-in).</summary>
public class CloudSaveTests : GameTest
{
    /// <summary>
    /// This constructor runs after GameTest's, so these values override its defaults: every test
    /// here starts with the file manager answering and the cloud service supported, and single
    /// tests turn them off.
    /// </summary>
    public CloudSaveTests()
    {
        FileManager.Unanswered = false;
        PlayGameServices.Supported = true;
    }

    /// <summary>
    /// The local save file sits in the per-test persistentDataPath that GameTest creates.
    /// </summary>
    private static string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, "save"); }
    }

    /// <summary>The save file of another device holding this soft currency.</summary>
    private static byte[] OtherDeviceSave(int soft)
    {
        // Storage is pointed at a sibling folder while one value is written, so the save file
        // produced there is read back as the other device's bytes. The real path is restored
        // before returning.
        string device = Application.persistentDataPath;
        Application.persistentDataPath = device + "-other";
        StorageManagerCached.Write("Player.SoftCurrency", soft);
        byte[] save = File.ReadAllBytes(SavePath);
        Application.persistentDataPath = device;
        return save;
    }

    /// <summary>The safehouse screen as the menu scene holds it, started.</summary>
    public static Transform Safehouse()
    {
        // Recreates the TiledBG object under BackgroundCamera, as the menu scene holds them,
        // before the safehouse prefab is instantiated; one frame then starts its components.
        new GameObject("TiledBG").transform.parent = new GameObject("BackgroundCamera").transform;
        GameObject screen = Utils.LoadAndInstantiateFromAssetBundles("Assets/GUI/Prefabs/Safehouse/SafehouseScreen.prefab");
        Run(1);
        return screen.transform;
    }

    private static string Alert()
    {
        // Names the last alert by its target object and method, e.g. "Boot.SignIn", which is the
        // form the tests wait on and compare; null when no alert has been shown.
        return AJavaTools.UI.LastAlert == null ? null : AJavaTools.UI.LastAlert.TargetObject + "." + AJavaTools.UI.LastAlert.TargetMethod;
    }

    [Fact]
    public void FirstLaunchSignInLoadsTheCloudSaveAndRestartsFromIt()
    {
        byte[] cloud = OtherDeviceSave(4321);
        LoadBootScene();
        // The boot scene is expected to show the sign-in alert; answering "-1" must call SignIn on
        // the cloud service.
        RunUntil(() => Alert() == "Boot.SignIn");
        GameObject.Find("Boot").SendMessage("SignIn", "-1");
        Assert.True(LogHas("PlayGameServices.SignIn()"));
        // The signed-in state and the other device's save are set only after SignIn is logged, so
        // the following frames see a signed-in player with a cloud save waiting.
        PlayGameServices.IsSignedIn = true;
        PlayGameServices.CloudSave = cloud;

        // The load is expected to overwrite the local file byte for byte, tear Singleton down and
        // raise an alert routed to Singleton.ResetGame.
        RunUntil(() => !Singleton.Created);
        Assert.Equal(cloud, File.ReadAllBytes(SavePath));
        Assert.Equal("Singleton.ResetGame", Alert());
        Assert.Equal("CLOUD_SAVE_FILE_LOADED", AJavaTools.UI.LastAlert.Message);

        // A new boot builds Singleton from the overwritten file, which now holds 4321 soft
        // currency; answering ResetGame is expected to relaunch the game.
        LoadBootScene();
        RunUntil(() => Singleton.Created);
        Assert.Equal(4321, Singleton.Player.SoftCurrency);
        GameObject.Find("Singleton").SendMessage("ResetGame", "-1");
        RunUntil(() => LogHas("AJavaTools.Util.RelaunchGame()"));
    }

    [Fact]
    public void SkippingTheSignInAlertGoesOnToIntroWithoutTheCloud()
    {
        LoadBootScene();
        RunUntil(() => Alert() == "Boot.SignIn");
        // Five frames without an answer show that boot waits on the alert instead of moving on to
        // Intro.
        Run(5);
        Assert.NotEqual("Intro", Application.loadedLevelName);
        GameObject.Find("Boot").SendMessage("SignIn", "-2");
        RunUntil(() => Application.loadedLevelName == "Intro");
        Assert.False(LogHas("LoadFromCloud"));
    }

    [Fact]
    public void ASignInThatFailsGoesOnToIntroWithoutTheCloud()
    {
        LoadBootScene();
        RunUntil(() => Alert() == "Boot.SignIn");
        GameObject.Find("Boot").SendMessage("SignIn", "-1");
        Run(5);
        // The connection failure is raised by hand a few frames after sign-in; boot must then
        // reach Intro without loading from the cloud.
        PlayGameServices.Raise("onConnectionToPGSFailed", System.EventArgs.Empty);
        RunUntil(() => Application.loadedLevelName == "Intro");
        Assert.False(LogHas("LoadFromCloud"));
    }

    [Fact]
    public void SafehouseICloudPopupUploadsTheSaveAndLoadsItBackThenRestarts()
    {
        Transform screen = Safehouse();
        screen.FindChild("ICloudButton").GetComponent<UIButton>().Press();
        Transform popup = GameObject.Find("ICloudPopup").transform;
        // The popup is expected two levels below the screen, inside a PopupWindow that
        // popup.parent reaches later.
        Assert.Same(screen, popup.parent.parent);
        SpriteText status = popup.FindChild("Status").GetComponent<SpriteText>();

        // soft is taken after this change, so the uploaded save carries it. The later +5 is never
        // uploaded and must be lost by the load.
        Singleton.Player.AddSoftCurrency(111, Player.CurrencySource.Cheats);
        int soft = Singleton.Player.SoftCurrency;
        popup.FindChild("SaveButton").GetComponent<UIButton>().Press();
        Assert.Equal("iCloudSaveSuccess(text)", status.Text);
        byte[] uploaded = File.ReadAllBytes(Path.Combine(FileManager.CloudPath, "save"));
        Assert.Equal(File.ReadAllBytes(SavePath), uploaded);

        Singleton.Player.AddSoftCurrency(5, Player.CurrencySource.Cheats);
        // Flushing writes the +5 to the local file, so the load has a newer local file to
        // overwrite with the uploaded bytes.
        StorageManagerCached.Flush();
        popup.FindChild("LoadButton").GetComponent<UIButton>().Press();
        Assert.Equal("iCloudLoadSuccess(text)", status.Text);
        Assert.Equal(uploaded, File.ReadAllBytes(SavePath));
        // Closing the popup is expected to open another PopupWindow whose OK restarts the game,
        // with the currency read back at the uploaded value.
        popup.parent.GetComponent<PopupWindow>().Close();
        Run(1);
        ((PopupWindow)Object.FindObjectOfType(typeof(PopupWindow))).OKButton.Press();
        Run(1);
        Assert.False(Singleton.Created);
        Assert.Equal(soft, Singleton.Player.SoftCurrency);
    }

    [Fact]
    public void ICloudRefusesAtOnceWhenUnsupportedOfflineOrBusyAndTimesOutAfter30Seconds()
    {
        // Each callback appends a short tag so the order and outcome of every answer can be
        // compared as one list; e.g. a failed load of "save" adds "load saveFalse".
        List<string> answers = new List<string>();
        ICloud.OnLoadCompleteDelegate loaded = (name, data) => answers.Add("load " + name + (data != null));
        ICloud.OnSaveCompleteDelegate saved = (name, ok) => answers.Add("save " + ok);
        ICloud.OnRemoteFileFindCompleteDelegate found = (name, path, ok) => answers.Add("find " + (path == null ? "null" : Path.GetFileName(path)) + ok);

        // While the service is unsupported, all three calls fail at once. A save with no network
        // fails as well, and once the network is back the remote check fails until a save has
        // succeeded.
        PlayGameServices.Supported = false;
        ICloud unsupported = new ICloud();
        unsupported.Load("save", loaded);
        unsupported.Save("save", saved);
        unsupported.CheckForRemoteFileExists("save", found);
        PlayGameServices.Supported = true;
        ICloud cloud = new ICloud();
        Application.internetReachability = NetworkReachability.NotReachable;
        cloud.Save("save", saved);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        cloud.CheckForRemoteFileExists("save", found);
        cloud.Save("save", saved);
        cloud.CheckForRemoteFileExists("save", found);
        Assert.Equal(new[] { "load saveFalse", "save False", "find nullFalse", "save False", "find False", "save True", "find saveTrue" }, answers);

        answers.Clear();
        // With the file manager silent, the first load stays pending, so a load of another name
        // and a save are refused at once.
        FileManager.Unanswered = true;
        cloud.Load("save", loaded);
        cloud.Load("other", loaded);
        cloud.Save("save", saved);
        Assert.Equal(new[] { "load otherFalse", "save False" }, answers);
        // 930 frames at 1/30 s is 31 s. At frame 880, about 29.3 s, the pending load has not yet
        // reported, and it has reported failure by the end.
        for (int i = 0; i < 930; i++)
        {
            Engine.Tick(Frame);
            cloud.Update();
            if (i == 880)
            {
                Assert.Equal(2, answers.Count);
            }
        }
        FileManager.Unanswered = false;
        cloud.Load("save", loaded);
        Assert.Equal(new[] { "load saveFalse", "load saveTrue" }, answers.GetRange(2, 2));
        // A load that completed stops its timer: nothing more is reported 30 seconds later.
        Engine.Log.Clear();
        for (int i = 0; i < 930; i++)
        {
            Engine.Tick(Frame);
            cloud.Update();
        }
        Assert.False(LogHas("ICloud."));
    }

    [Fact]
    public void ConflictIsResolvedAtOnceOnFirstLaunchElseAsksResolverAndAFailedLoadShowsTheFailure()
    {
        // On the first conflict the test expects no alert, ResolveConflict(True) and a cloud load.
        GameObject singleton = Singleton.Instance.gameObject;
        PlayGameServices.Raise("onCloudConflictHandler", System.EventArgs.Empty);
        Assert.Null(Alert());
        Assert.True(LogHas("PlayGameServices.ResolveConflict(True)"));
        Assert.True(LogHas("PlayGameServices.LoadFromCloud()"));

        Engine.Log.Clear();
        // After ResetSession the next conflict is expected to go to the Resolver alert, whose
        // message carries both data sizes as text.
        AJavaTools.Util.ResetSession();
        PlayGameServices.CloudSave = new byte[3];
        PlayGameServices.Raise("onCloudConflictHandler", System.EventArgs.Empty);
        Assert.Equal("Singleton.Resolver", Alert());
        Assert.Contains("LOCAL_DATA_SIZE=3BYTES\nDATA_SIZE=0BYTES", AJavaTools.UI.LastAlert.Message);
        // "-2" is expected to answer ResolveConflict(False), and "-1" below ResolveConflict(True).
        singleton.SendMessage("Resolver", "-2");
        Assert.True(LogHas("PlayGameServices.ResolveConflict(False)"));

        PlayGameServices.CloudSave = null;
        PlayGameServices.Raise("onCloudConflictHandler", System.EventArgs.Empty);
        singleton.SendMessage("Resolver", "-1");
        Assert.True(LogHas("PlayGameServices.ResolveConflict(True)"));
        // With no cloud save to load, loading is not done after 290 frames, about 9.7 s, and must
        // finish within 30 more. It is flagged as an error and shown in an iCloudLoadFailed popup.
        Run(290);
        Assert.False(Singleton.loadingFromCloudDone);
        RunUntil(() => Singleton.loadingFromCloudDone, 30);
        Assert.True(Singleton.cloudLoadError);
        PopupWindow failed = (PopupWindow)Object.FindObjectOfType(typeof(PopupWindow));
        Assert.Equal("iCloudLoadFailed(title)", failed.transform.FindChild("Title").GetComponent<SpriteText>().Text);
    }
}
