/*
 * Runs the dynamic content update for the boot scene. Awake hides the boot popup, registers the
 * pipeline callbacks and the A/B-tested config files, and sets the A/B parameters. It then builds
 * the channel- and version-specific config URL and starts the update. The pipeline ends in one of
 * the callbacks: OnSuccess hands control to Boot.OnLoadComplete, OnFail shows a popup whose
 * closing reloads scene 0, an obsolete build gets an update popup, and a deprecated build simply
 * resumes. The resolver from the forced-update callbacks is kept in _resolver so the popup
 * handlers can resume the pipeline later.
 */
using UnityEngine;
using System;

using Zenmetor.ABTesting;
using Zenmetor.AssetBundles;
using Zenmetor.DynamicContentPipeline;
using Zenmetor.CachedStorage;

using AStats;


public class BootDevice : MonoBehaviour
{
	private Boot _boot;
	private Popup _popup;

    const int DAYS_BEFORE_2ND_REMIND = 3;
    const int DAYS_BEFORE_3RD_REMIND = 4;

    const string FIRST_GAME_LAUNCH_DATE_PARAM = "FIRST_GAME_LAUNCH_DATE";
	/// <summary>
	/// Loaded from storage in Awake, then increased and saved each time the update popup is
	/// rejected.
	/// </summary>
	private int _numRemindsRejected = 0;
    private DateTime? _lastRemindDate = null;
	private ForcedUpdateResolver _resolver;

	void Awake()
	{
		// Boot must sit on the same GameObject; Boot adds this component in its Start.
		_boot = gameObject.GetComponent<Boot>();
		// A scene object named BootPopup with a Popup component must exist, or the next line
		// throws.
		var popupGameObject = GameObject.Find("BootPopup");
		_popup = popupGameObject.GetComponent<Popup>();
		_popup.Hide();

		// by default download single asset bundle at a time
		DownloadManager.ThreadCount = 1;

		DynamicContent.OnObsoleteForcedUpdate = OnObsoleteForcedUpdate;
		DynamicContent.OnDeprecatedForcedUpdate = OnDeprecatedForcedUpdate;
		DynamicContent.OnFail = OnFail;
		DynamicContent.OnSuccess = OnSuccess;

		// These registrations and the A/B parameters are set before StartContentUpdate at the end
		// of Awake.
		RegisterABTestedDownloadableFile("Stores");
		RegisterABTestedDownloadableFile("StoresOverride");
		RegisterABTestedDownloadableFile("Weapons");
		RegisterABTestedDownloadableFile("EndlessSpecial");
		RegisterABTestedDownloadableFile("EndlessSpecialExtraEnds");
		RegisterABTestedDownloadableFile("SpecialKillingSpreeBonuses");
		RegisterABTestedDownloadableFile("TryBeforeBuy");
		RegisterABTestedDownloadableFile("CommonConfigs");
		RegisterABTestedDownloadableFile("Units");
		RegisterABTestedDownloadableFile("Waves");

		DynamicConfig.Register();

		SetupAssetBundles_FirstGameLaunchDate();
		SetupAssetBundles_Quality();
        // The URL is the base path, then the channel name with leading underscores removed and
        // upper-cased, then DynamicStore, then the version name. For example, channel _360 gives
        // the segment 360. The fixed en-US culture keeps the upper-casing the same whatever the
        // device locale.
        var configUrl = "http://configs.example/china_android/live/" + "CK2";
        var deploy = AZalvodorTools.Settings.GetChannel().ToString();
        deploy = deploy.TrimStart('_').ToUpper(new System.Globalization.CultureInfo("en-US", false));
        configUrl += "/" + deploy + "/DynamicStore";
        configUrl = configUrl + "/" + AJavaTools.GameInfo.GetVersionName();
		DynamicContent.Init(new string[] { configUrl });
		DynamicContent.StartContentUpdate();

		// Rejection state from earlier sessions. The date is null until the first rejection.
		_numRemindsRejected = StorageHelper.ReadInt("DeprecatedUpdate.NumRemindsRejected", 0);
         _lastRemindDate = StorageHelper.ReadXml<DateTime?>("DeprecatedUpdate.LastRemindDate", null);
	}

	/// <summary>
	/// For example, "Weapons" registers the key WeaponsUrls, its cache path and the default file
	/// Assets/Configs/XML/Weapons.xml.
	/// </summary>
	private void RegisterABTestedDownloadableFile(string name)
	{
		CustomConfigs.RegisterABTestedDownloadableFile(name + "Urls", Utils.GetConfigsCachePath(name), "Assets/Configs/XML/" + name + ".xml");
	}

	/// <summary>
	/// The date is stored on the first launch and reused afterwards, so the A/B parameter always
	/// carries the first launch date. It is written with DateTime.Now.ToString, in the current
	/// culture's format.
	/// </summary>
	private void SetupAssetBundles_FirstGameLaunchDate()
	{
		// last element: first game launch date
		string dateStr = StorageVariable.Get(FIRST_GAME_LAUNCH_DATE_PARAM);
		if (dateStr == null)
		{
			dateStr = DateTime.Now.ToString();
			StorageVariable.Set(FIRST_GAME_LAUNCH_DATE_PARAM, dateStr);
		}
		ABTesting.parameters.Set(FIRST_GAME_LAUNCH_DATE_PARAM, dateStr);
	}

	private void SetupAssetBundles_Quality()
	{
		// by default for AAA quality
		ABTesting.parameters.Set("QUALITY", "HIGH");
	}

	/// <summary>
	/// Shows a message popup without a close button. onDestroyedAction is added to OnClosed, so it
	/// runs when the popup closes.
	/// </summary>
	private void ActivatePopup(string title, string message, Popup.CloseType closeBehaviour, Action onDestroyedAction)
	{
		_popup.SetTitle(title);
		_popup.SetCustomText(message);
		_popup.CloseBehaviour = closeBehaviour;
		_popup.OnClosed += onDestroyedAction;

		_popup.Show();
		_popup.RemoveCloseButton();
	}

	/// <summary>
	/// OK opens the update URL; the close button counts a rejection and lets the pipeline resume.
	/// </summary>
	private void ActivateUpdatePopup(string title, string message)
	{
		_popup.SetTitle(title);
		_popup.SetCustomText(message);
		_popup.CloseBehaviour = Popup.CloseType.DESTROY;
		_popup.OnOKButtonPressed = OnUpdateAccepted;
		_popup.OnCloseButtonPressed += OnUpdateRejected;

		CompositeButton button = _popup.OKButton.GetComponent<CompositeButton>();
		// The caption is changed only when the OK button carries a CompositeButton.
		if (button != null)
		{
			button.SetCaptionText("UPDATE");
		}

		_popup.Show();
	}

	private void OnObsoleteForcedUpdate(ForcedUpdateResolver resolver)
	{
		// Kept so OnUpdateRejected can resume the pipeline after the player closes the popup.
		_resolver = resolver;

		string title = "NEW UPDATE AVAILABLE!";
        string message = "THE VERSION YOU HAVE INSTALLED IS OUT OF DATE. PLEASE GO TO THE APP STORE AND INSTALL THE LATEST VERSION OF THE GAME.";
        ActivateUpdatePopup(title, message);
	}

    private bool ShouldRemindAboutUpdate()
    {
        if (_numRemindsRejected == 0)
        {
            return true;
        }

        if (_numRemindsRejected >= 3)
        {
            return false;
        }

        TimeSpan delta = TimeSpan.Zero;
        if (_lastRemindDate != null)
        {
            delta = Utils.GetCurrentLocalDateTime() - _lastRemindDate.Value;
        }

        int minDaysBeforeReminder = (_numRemindsRejected == 1) ? DAYS_BEFORE_2ND_REMIND : DAYS_BEFORE_3RD_REMIND;

        return delta.Days >= minDaysBeforeReminder;
    }

	private void OnDeprecatedForcedUpdate(ForcedUpdateResolver resolver)
	{
        _resolver = resolver;
        // A deprecated build continues without any prompt.
        _resolver.ResumePipeline();
	}

	private void OnUpdateAccepted()
	{
		Application.OpenURL(ForcedUpdate.GetUpdateURL());
	}

	private void OnUpdateRejected()
	{
        // The count and time of the rejection are saved under the same keys Awake reads. The
        // pipeline is then resumed with the resolver saved by the forced-update callback.
        _numRemindsRejected++;
        _lastRemindDate = Utils.GetCurrentLocalDateTime();

        StorageManagerCached.Write("DeprecatedUpdate.NumRemindsRejected", _numRemindsRejected);
        StorageManagerCached.Write("DeprecatedUpdate.LastRemindDate", _lastRemindDate);

        _resolver.ResumePipeline();
	}

	private void OnFail(Exception exception)
	{
        string title, message;

        title = "INTERNET CONNECTION IS LOST";
        message = "INTERNET CONNECTION IS REQUIRED TO PERFORM AN UPDATE. PLEASE, CHECK YOUR INTERNET CONNECTION AND TRY AGAIN.";

        Debug.Log("Fail");
        Debug.Log("source:" + DynamicContent.AssetBundlesIndexInfo.source);

        // additional check for NO SPACE: only when at least one bundle failed, each without an error
        var allWereFailed = DynamicContent.AssetBundlesIndexInfo.assetBundleInfo.Exists(info => info.assetBundle == null);
        for (var i = 0; i < DynamicContent.AssetBundlesIndexInfo.assetBundleInfo.Count; ++i)
        {
            var bundleInfo = DynamicContent.AssetBundlesIndexInfo.assetBundleInfo[i];

            if (bundleInfo.assetBundle != null) // continue because we need to get attention only on error bundle
            {
				continue;
            }

            if (allWereFailed = allWereFailed && string.IsNullOrEmpty(bundleInfo.downloadInfo.LatestError))
            {
                Debug.Log("Fail bundle");
            }
			else
			{
				break;
			}
        }

        if (allWereFailed)
        {
            title = "NO SPACE";
            message = "MORE SPACE IS REQUIRED TO UNPACK ASSETS FOR A BETTER GAMEPLAY EXPERIENCE.";
        }

        // Closing the popup reloads the scene at build index 0.
        ActivatePopup(title, message, Popup.CloseType.DESTROY, () => { Application.LoadLevel(0); });
	}

	/// <summary>
	/// Only this path leads on to Boot.OnLoadComplete and the rest of start-up.
	/// </summary>
	private void OnSuccess()
	{
        Analytics.LogABTestingDownloaded();
		_boot.OnLoadComplete();
	}
}
