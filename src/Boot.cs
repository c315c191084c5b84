/*
 * Drives the boot scene. Awake wires the purchase and gift SDK callbacks, clears caches on the
 * first run of a new version, and adds a locale-specific download caption to the loading bar.
 * Start then attaches BootDevice, which runs the content update and calls OnLoadComplete when it
 * succeeds; until then Update mirrors the download progress into the loading bar. OnLoadComplete
 * starts the LoadComplete coroutine. On a first launch it may wait for a cloud sign-in and
 * restore, on the second run of a version it waits for the notifications prompt, and it finally
 * loads the Intro scene.
 */
using System;
using System.Collections;
using System.IO;

using Zenmetor.Localization;
using Zenmetor.Plugins.ASocial;

using AStats;

using UnityEngine;

using Object = UnityEngine.Object;
using Zenmetor.Plugins.AZalvodor;

/// <summary>
/// This class exists just to make sure we can handoff any android specific stuff to Game.
///     We might not need it but the flow is based on BootAdr
/// </summary>
public class Boot : MonoBehaviour
{
    /// <summary>
    /// Found among the children in Awake. Update writes progress to it, and the first-launch
    /// captions are parented under it.
    /// </summary>
    private LoadingBar _loadingBar;
    /// <summary>
    /// When true, Update stops pushing progress to the loading bar.
    /// </summary>
    private bool _unsupportedDevice;
    /// <summary>
    /// Set by the skip answer of the sign-in alert or by a failed connection. Either way it ends
    /// the sign-in wait loop in LoadComplete.
    /// </summary>
    bool userChooseToSkip = false;
    // The SDK callbacks of the last boot, removed when the boot scene loads again.
    private static Action<ZalvodorPurchaseResult, string> _buyCompleteCallback;
    private static Action<string> _deliverGiftCallback;

    /// <summary>
    /// Receives the answer of the sign-in alert shown in LoadComplete, which targets this object by
    /// its name and the method name "SignIn". The text must be an integer: -1 starts a sign-in, -2
    /// marks a skip, and any other value does nothing. A non-numeric string makes Convert.ToInt32
    /// throw.
    /// </summary>
    void SignIn(string info)
    {
        int action;
        action = Convert.ToInt32(info);
        if (action == -1) { PlayGameServices.SignIn(); }
        if (action == -2) { userChooseToSkip = true; }
    }

	void Awake()
	{
        AZalvodorTools.Init();
        // Removing the previous handler before adding the new one keeps a single handler on the
        // event. Without it, each reload of the boot scene would add another handler, and one
        // purchase would be credited once per handler.
        AZalvodorTools.IAP.BuyCompleteCallback -= _buyCompleteCallback;
        // A failed result is only logged. On success, the dedicated hard-currency product adds 55
        // hard currency and sets the HARD_IAP preference. Any other product is looked up by
        // productId among the shop config's CurrencyShopItem entries and delivered; an unknown id
        // only logs an error.
        AZalvodorTools.IAP.BuyCompleteCallback += _buyCompleteCallback = delegate(ZalvodorPurchaseResult result, string productId) {
            if (result != ZalvodorPurchaseResult.Success) {
                Debug.Log("BuyCompleteCallback: Purchase failed. Product id = '" + productId + "', result = '" + result + "'.");
                return;
            }

            Debug.Log("From Unity log productId = " + productId);
            if (productId.Equals("com.zenmetor.contractkiller2.hard_iap")) {
                Singleton.Player.AddHardCurrency(55, Player.CurrencySource.IAP, "CREDIT_GC_PURCHASE", string.Empty);
                // Save writes the preference to disk at once, instead of leaving it until the
                // application quits.
                PlayerPrefs.SetInt("HARD_IAP", 1);
                PlayerPrefs.Save();
                return;
            }
            if (payTime > 0)
            {
                payTime--;
            }

            // Linear search: non-currency items are skipped by the as-cast, and if ids repeat the
            // first match wins.
            CurrencyShopItem r_currentItem = null;
            ShopConfig r_shopConfig = Singleton.Instance.shopConfig;
            foreach (ShopConfigItem item in r_shopConfig.items) {
                CurrencyShopItem currencyItem = item as CurrencyShopItem;
                if (currencyItem != null && currencyItem.productId.Equals(productId)) {
                    r_currentItem = currencyItem;
                    break;
                }
            }

            if (r_currentItem == null) {
                Debug.LogError("BuyCompleteCallback: Unrecognized product id: " + productId + ". Currency couldn't be added.");
                return;
            }

            r_currentItem.Deliver();
        };
        AZalvodorTools.Gifting.DeliverGiftCallback -= _deliverGiftCallback;
        // A gift command is one letter followed by an integer, and the letter is case-insensitive.
        // "A100" adds 100 soft currency, "B5" adds 5 hard currency, and a C command sets the
        // OPENMISS storage value to 1 whatever its number. Commands shorter than two characters
        // are ignored. A non-numeric tail makes int.Parse throw before the letter is checked, even
        // for C.
        AZalvodorTools.Gifting.DeliverGiftCallback += _deliverGiftCallback = delegate (string cmd) {
            Debug.Log(" cmd = " + cmd);
            if (cmd.Length < 2) {
                return;
            }
            int type = int.Parse(cmd.Substring(1));
            if (cmd[0] == 'A' || cmd[0] == 'a') {
                Singleton.Player.AddSoftCurrency(type, Player.CurrencySource.IAP, string.Empty, "CREDIT_SC");
            } else if (cmd[0] == 'B' || cmd[0] == 'b') {
                Singleton.Player.AddHardCurrency(type, Player.CurrencySource.IAP, "CREDIT_GC_PURCHASE", string.Empty);
            } else if (cmd[0] == 'C' || cmd[0] == 'c') {
                StorageManagerCached.Write("OPENMISS", 1);
            }

        };
		// The screen is kept awake from here on, including during the content download.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // On the first run of a new version, Unity's cache and everything under the temporary
        // cache directory are deleted. Any IO exception stops the rest of the cleanup and is only
        // logged, so boot carries on.
        if (AJavaTools.Util.IsFirstLaunchThisVersion()) {
            Caching.CleanCache();
            try {
                if (Directory.Exists(Application.temporaryCachePath)) {
                    DirectoryInfo r_directory = new DirectoryInfo(Application.temporaryCachePath);
                    foreach (DirectoryInfo subdirectory in r_directory.GetDirectories()) {
                        Directory.Delete(subdirectory.FullName, true);
                    }
                    foreach (FileInfo file in r_directory.GetFiles()) {
                        File.Delete(file.FullName);
                    }
                }
            }
            catch (Exception) {
                Debug.Log("Cache cleanup fails");
            }
        }

		_loadingBar = GetComponentInChildren<LoadingBar>();
		
		ExternalComponents.Init();

		// The caption prefab is picked by locale prefix (en, ja, ko) or by exact code (zhcn,
		// zhtw). It is parented under the loading bar at local offset (130, 30, 0); other locales
		// get no caption.
		if (AJavaTools.Util.IsFirstLaunchThisVersion())
		{
			// Display Download Text
			string deviceLocal = AJavaTools.DeviceInfo.GetDeviceLocale();
			deviceLocal = "zhcn";
            if (deviceLocal.StartsWith("en")) { 
				GameObject downloadTextObj = Instantiate(Resources.Load("Android/DownloadText")) as GameObject;
				downloadTextObj.transform.parent = _loadingBar.transform;
				downloadTextObj.transform.localPosition = new Vector3(130f, 30f, 0f);
			}
            else if (deviceLocal.StartsWith("ja")) {
				GameObject JAdownloadTextObj = Instantiate(Resources.Load("Android/DownloadTextJA")) as GameObject;
				JAdownloadTextObj.transform.parent = _loadingBar.transform;
				JAdownloadTextObj.transform.localPosition = new Vector3(130f, 30f, 0f);
			}
            else if (deviceLocal.StartsWith("ko")) {
				GameObject KOdownloadTextObj = Instantiate(Resources.Load("Android/DownloadTextKO")) as GameObject;
				KOdownloadTextObj.transform.parent = _loadingBar.transform;
				KOdownloadTextObj.transform.localPosition = new Vector3(130f, 30f, 0f);
			}
			else if (deviceLocal == "zhcn") {
				GameObject ZHSdownloadTextObj = Instantiate(Resources.Load("Android/DownloadTextZHS")) as GameObject;
				ZHSdownloadTextObj.transform.parent = _loadingBar.transform;
				ZHSdownloadTextObj.transform.localPosition = new Vector3(130f, 30f, 0f);
			}
			else if (deviceLocal == "zhtw") {
				GameObject ZHTdownloadTextObj = Instantiate(Resources.Load("Android/DownloadTextZHT")) as GameObject;
				ZHTdownloadTextObj.transform.parent = _loadingBar.transform;
				ZHTdownloadTextObj.transform.localPosition = new Vector3(130f, 30f, 0f);
			}
		}
	}
	
	void Start() 
	{
		// BootDevice is added here, after Awake has found the loading bar. Its own Awake then
		// fetches this Boot component and starts the content update.
		gameObject.AddComponent<BootDevice>();
	}

    /// <summary>
    /// Both prompt answers set the native notification switch and the stored option to the same
    /// value and log the choice. They then destroy the prompt and clear notifyObj, which releases
    /// the wait loop in LoadComplete.
    /// </summary>
    private void OnNotifyYes()
    {
        ANotificationManager.SetEnabled(true);
        Singleton.GameOptions.NotificationsEnable.Set(true);
        Flurry.LogEvent("NOTIFICATIONS_TOGGLED", "true");
        Destroy(notifyObj);
        notifyObj = null;
    }

    private void OnNotifyNo()
    {
        Singleton.GameOptions.NotificationsEnable.Set(false);
        ANotificationManager.SetEnabled(false);
        Flurry.LogEvent("NOTIFICATIONS_TOGGLED", "false");
        Destroy(notifyObj);
        notifyObj = null;
    }
	
	void Update()
	{
        if (_unsupportedDevice) { return; }
		// Mirrors the progress reported by the dynamic content pipeline.
		_loadingBar.SetProgress(Zenmetor.DynamicContentPipeline.DynamicContent.Progress);
	}

    public void OnApplicationQuit()
    {
        // These lifecycle handlers act only before the game singleton exists; once it has been
        // created they return at once.
        if (Singleton.Created) { return; }
        Flurry.EndSession();
        KontagentHelper.EndSession();

        if (AJavaTools.Properties.IsBuildAmazon()) { Amazon.SyncOnExit(); }
    }

	void OnApplicationPause(bool pause)
	{
        if (Singleton.Created) { return; }
        // Pausing ends both analytics sessions, and also syncs on builds flagged by IsBuildAmazon.
        // Resuming starts both sessions again.
        if (pause) {
            Flurry.EndSession();
            KontagentHelper.EndSession();

            if (AJavaTools.Properties.IsBuildAmazon()) { Amazon.SyncOnExit(); }
        }
        else {
            Flurry.StartSession();
            KontagentHelper.StartSession();
        }
	}

	public void OnLoadComplete()
	{
        // Runs as a coroutine because LoadComplete waits across frames for sign-in, the cloud load
        // and the notifications prompt.
        StartCoroutine(LoadComplete());
	}

    public static int payTime = 0;
    /// <summary>
    /// The notifications prompt while it is on screen, and null otherwise. LoadComplete waits until
    /// it becomes null.
    /// </summary>
    GameObject notifyObj;
    public IEnumerator LoadComplete()
	{
        yield return null;
        Strings.Locale = "zh-Hans";
        Strings.Locale = Strings.Locale;
        Zenmetor.AssetMapping.AssetMapper.Instance.Reset();
		Singleton singleton = Singleton.Instance;

		ExternalComponents.InitAssetMapping();
		// The cloud-restore path runs only on the very first launch, with the network reachable
		// and Play Services supported. If the player is already signed in, no alert is shown and
		// the wait loop ends at once.
		if (AJavaTools.Util.IsFirstLaunch()) {
			if (Application.internetReachability != NetworkReachability.NotReachable
                && PlayGameServices.IsPlayServicesSupportedOnDevice())
            {
                if (!PlayGameServices.IsSignedIn) {
					AJavaTools.UI.ShowAlert(base.name, "SignIn", Strings.GetString("G_SI_REQUIRED"), Strings.GetString("SI_GOOGLE_CLOUD"), Strings.GetString("SIGN_IN"), Strings.GetString("SKIP"), string.Empty);
				}
				// A failed connection counts as a skip, so the loop below cannot wait forever. The
				// handler is removed right after the loop, so later failures no longer change the
				// flag.
				EventHandler onSignInFailed = (sender, args) => userChooseToSkip = true;
				PlayGameServices.onConnectionToPGSFailed += onSignInFailed;
				while (!PlayGameServices.IsSignedIn && !userChooseToSkip) {
					yield return null;
				}
				PlayGameServices.onConnectionToPGSFailed -= onSignInFailed;
				if (PlayGameServices.IsSignedIn) {
					// The cloud load is started with 10f and reports through LoadCloudResult. This
					// coroutine polls the static loadingFromCloudDone flag once per frame.
					StartCoroutine(singleton.LoadFromICloud(10f, new Singleton.ICloudResult(singleton.LoadCloudResult)));
					while (!Singleton.loadingFromCloudDone) {
						yield return null;
					}
					// A successful restore relaunches the game and ends this coroutine, so Intro
					// is not loaded from here. After a load error, boot continues below.
					if (!Singleton.cloudLoadError) {
						AJavaTools.Util.RelaunchGame();
						yield break;
					}
				}
			}
		}
        // The prompt appears only when this version's run count is exactly 2. On other runs
        // notifyObj stays null and the next loop is skipped.
        if (AJavaTools.Util.GetRunCountThisVersion() ==2)
        {
            notifyObj = Instantiate(Resources.Load("Android/NotificationsPrompt")) as GameObject;
            GUIUtils.HookButton(notifyObj.transform.FindComponent<UIButton>("YesButton"), OnNotifyYes);
            GUIUtils.HookButton(notifyObj.transform.FindComponent<UIButton>("NoButton"), OnNotifyNo);
        }
        while (notifyObj != null) {
            yield return null;
        }
        if (PlayGameServices.IsPlayServicesSupportedOnDevice())
        {
            SocialHelper.CheckAchievementsAndLeaderBoards();
            SocialHelper.BufferLeaderBoards();
        }
		// On the _360 channel, when the SDK reports its sound as disabled, all three volume
		// options are set to 0 before Intro loads.
		if (AZalvodorTools.Settings.GetChannel() == ZalvodorChannelType._360 && !AZalvodorTools.IAP.GetIsSdkSoundEnabled()) {
			Singleton.GameOptions.SoundVolume.Set(0f);
			Singleton.GameOptions.MenuMusicVolume.Set(0f);
			Singleton.GameOptions.GameMusicVolume.Set(0f);
		}
		Application.LoadLevel("Intro");
	}
}
