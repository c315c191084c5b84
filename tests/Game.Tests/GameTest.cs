/*
 * Gives each test a fresh app on a fresh device. The constructor, which runs before every test,
 * tears down a live Singleton, resets the engine and storage paths, clears static delegate fields
 * and restores the plugin and world statics to their defaults. Run and RunUntil advance the engine
 * in fixed 1/30 s frames, LoadBootScene assembles the boot scene's objects, and LogHas searches
 * the calls recorded in Engine.Log. All of this state is static, so the assembly attribute turns
 * off parallel test runs.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a fresh run of the app on a fresh device: the last Singleton torn down by
/// the boot scene's reload, a new scene, new storage folders, and no event subscribers left over.
/// </summary>
public abstract class GameTest
{
    /// <summary>
    /// Fixed step of 1/30 s, so frame counts in the tests convert at 30 per second; e.g. 30 frames
    /// is one second.
    /// </summary>
    protected const float Frame = 1f / 30f;

    protected GameTest()
    {
        // Loading level 0 and ticking once lets the reload tear down the previous test's Singleton
        // before Engine.Reset clears the scene.
        if (Singleton.Created)
        {
            Application.LoadLevel(0);
            Engine.Tick(Frame);
        }
        Engine.Reset();
        // A new GUID folder under the temp path for each test keeps save and cache files from
        // carrying over between tests.
        string root = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = Path.Combine(root, "persistent");
        Application.temporaryCachePath = Path.Combine(root, "cache");
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Nulls every static delegate field in the plugin and game assemblies so that subscribers
        // from earlier tests are not called. Constant and readonly fields are skipped, and the
        // DynamicContentPipeline namespace is left as it is.
        foreach (Type type in typeof(AJavaTools.UI).Assembly.GetTypes().Concat(typeof(Singleton).Assembly.GetTypes()))
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsLiteral && !field.IsInitOnly && type.Namespace != "Zenmetor.DynamicContentPipeline")
                {
                    field.SetValue(null, null);
                }
            }
        }
        AJavaTools.Util.ResetSession();
        AJavaTools.UI.LastAlert = null;
        // These statics are not delegates, so the loop above leaves them alone; they are set back
        // to their defaults one by one.
        Zenmetor.Plugins.ASocial.PlayGameServices.Supported = false;
        Zenmetor.Plugins.ASocial.PlayGameServices.IsSignedIn = false;
        Zenmetor.Plugins.ASocial.PlayGameServices.CloudSave = null;
        Zenmetor.DynamicContentPipeline.ForcedUpdate.State = Zenmetor.DynamicContentPipeline.ForcedUpdateState.None;
        Zenmetor.DynamicContentPipeline.DynamicContent.ContentSource = null;
        Zenmetor.Localization.Strings.Manager.UntranslatedStringHandler = null;
        Zenmetor.Localization.Strings.Manager.StringDecorator = null;
        Singleton.loadingFromCloudDone = false;
        Singleton.cloudLoadError = false;
        World.IsPaused = false;
        World.PeaceTime = true;
        World.GetChallengesCompletedInGameplay().Clear();
        Debuger.isDebugMode = false;
    }

    protected static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Tick(Frame);
        }
    }

    /// <summary>Runs frames until the condition holds; fails after the limit.</summary>
    protected static void RunUntil(Func<bool> condition, int limit = 600)
    {
        // The condition is checked before each frame, so a condition that already holds runs no
        // frames. If it is still false after limit frames (600 by default, 20 s), the test fails
        // with the whole engine log in the message.
        for (int i = 0; i < limit && !condition(); i++)
        {
            Engine.Tick(Frame);
        }
        Assert.True(condition(), "not reached in " + limit + " frames; log:\n" + string.Join("\n", Engine.Log));
    }

    /// <summary>The boot scene as the engine loads it: Boot with its LoadingBar child, and "BootPopup".</summary>
    protected static GameObject LoadBootScene(bool editor = false)
    {
        // The LoadingBar child and the BootPopup object are created before the Boot component is
        // added, so they already exist when it starts.
        GameObject boot = new GameObject("Boot");
        GameObject bar = new GameObject("LoadingBar");
        bar.transform.parent = boot.transform;
        bar.AddComponent<LoadingBar>();
        new GameObject("BootPopup").AddComponent<Popup>();
        boot.AddComponent<Boot>();
        if (editor)
        {
            boot.AddComponent<BootEditor>();
        }
        return boot;
    }

    protected static bool LogHas(string text)
    {
        return Engine.Log.Exists(line => line.Contains(text));
    }
}
