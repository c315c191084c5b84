/*
 * Builds and owns one persistent game object that carries the game's manager components, and
 * exposes each one through a static property that goes through Instance, so the first access
 * anywhere creates the object and runs Init. Init adds the components in a fixed order, loads the
 * shop configuration from a cache or a bundled fallback, creates child helpers and subscribes
 * handlers to social, ad and cloud-save events. Those handlers drive the cloud-save flow: a
 * conflict raises a flag that keeps LoadFromICloud waiting, Resolver applies the answer from the
 * native prompt, and a loaded save is written to disk before the game restarts at scene 0. Loading
 * scene 0 again tears the object down and removes the handlers, so the next access rebuilds
 * everything. Update turns the Escape key into back, pause, close-popup or exit actions depending
 * on which screens are present.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

public class Singleton : MonoBehaviour , IShopConfigProvider
{
	/// <summary>
	/// Pairs a component type with a field name. Equals(Info) treats two instances as equal when
	/// both the type and the name match; the same reference gives true and a null argument gives
	/// false.
	/// </summary>
	public class Info : IEquatable<Info>
	{
		public Type ComponentType;

		public string FieldName;

		public Info(Type componentType, string fieldName)
		{
			ComponentType = componentType;
			FieldName = fieldName;
		}

		public bool Equals(Info i)
		{
			if (object.ReferenceEquals(this, i))
			{
				return true;
			}
			if (i == null)
			{
				return false;
			}
			return i.ComponentType == ComponentType && i.FieldName == FieldName;
		}
	}

	/// <summary>
	/// Callback for ForEachField: receives one reflected field and the object it was read from,
	/// either this singleton or one of the components on its game object.
	/// </summary>
	public delegate void FieldDelegate(FieldInfo field, UnityEngine.Object instance);

	/// <summary>
	/// Completion callback for LoadFromICloud; true means cloud data was found and written to the
	/// local save.
	/// </summary>
	public delegate void ICloudResult(bool results);

	public Action test;

	/// <summary>
	/// Backing store for GUIInitializationAction. It lives on the instance, so it is lost when the
	/// singleton is rebuilt after a return to scene 0.
	/// </summary>
	private Action _guiInitializationAction;

	/// <summary>
	/// These three flags are instance state reached through static properties; like every other
	/// instance field, they start at false again when OnLevelWasLoaded destroys the object and
	/// Instance builds a new one.
	/// </summary>
	private bool _shouldContinueEndlessGameplay;

	private bool _shouldTryAgainSpecialEvent;

	private bool _shouldLoadGlobalTopList;

	/// <summary>
	/// Component references filled by Init; each static property below reads one of them through
	/// Instance.
	/// </summary>
	private GameOptions _gameOptions;

	private CommonConfig _commonConfig;

	private MeleeKillRewardManager _meleeKillReward;

	private ProgressSystem _progress;

	private DifficultyManager _difficulty;

	private ObjectiveManager _objectivemanager;

	private WeaponManager _weaponManager;

	private Player _player;

	private ScopeManager _scopeManager;

	private SilencerManager _silenceManager;

	private MagazineManager _magazineManager;

	private QualitySetter _qualitySetter;

	private MissionManager _missionManager;

	private Sound _sound;

	private ArmorManager _armorManager;

	private GrenadesManager _grenadesManager;

	private TutorialController _tutorial;

	private GameStats _gameStats;

	private ChallengeManager _challenges;

	private ShopConfig _shopConfig;

	private IAPProcessor _iapProcessor;

	private ScriptSequenceManager _scriptSequenceManager;

	private IAPLoading _iapLoading;

	private FrequentKillerClub _frequentKillerClub;

	private GlobalSound _globalSound;

	private RealTime _realTime;

	private OneTimeOffers _oneTimeOffers;

	private AndroidReceiver _androidReceiver;

	/// <summary>
	/// Raised while the native conflict prompt is open. LoadFromICloud keeps resetting its timeout
	/// while this is true, and both the first-launch path and Resolver clear it.
	/// </summary>
	private bool isResolvingCloudDataConflict;

	/// <summary>
	/// Static, so these two survive the rebuild of the singleton. The failure paths of both
	/// cloud-load result handlers set both flags, while ResetGame sets only loadingFromCloudDone.
	/// </summary>
	public static bool loadingFromCloudDone;

	public static bool cloudLoadError;

	/// <summary>
	/// Last revive panel root found by Update, chosen by whether the active mission is the special
	/// endless event.
	/// </summary>
	private GameObject reviveRoot;

	private const string DEBUG_DECORATOR_FILENAME = "localization_decorate_strings.txt";

	private const string DEBUG_DECORATOR_REPLACE_STRING = "###";

	public bool LastLoadedLevelWasEndless;

	public string SkypeName;

	/// <summary>
	/// Scene index 0, the same one MainReset loads and OnLevelWasLoaded tests for teardown.
	/// </summary>
	private const int BOOT_SCENE_LEVEL_ID = 0;

	/// <summary>
	/// Set in Instance together with Created, and cleared together with it in OnLevelWasLoaded.
	/// </summary>
	private static Singleton _instance;

	/// <summary>
	/// Cached scene objects for SetGPlusButtonState, found by name and reused while Unity still
	/// reports them alive.
	/// </summary>
	private GameObject gPlusController;

	private GameObject gPlusButton;

	/// <summary>
	/// When true, a successful Facebook login also publishes a post; a login alone posts nothing.
	/// </summary>
	public static bool FBlogin = false;

	/// <summary>
	/// Like every static accessor here, this goes through Instance. Reading it before anything else
	/// has touched the singleton therefore creates the object and runs all of Init.
	/// </summary>
	public static GameOptions GameOptions
	{
		get
		{
			return Instance._gameOptions;
		}
	}

	public static CommonConfig CommonConfig
	{
		get
		{
			return Instance._commonConfig;
		}
	}

	public static MeleeKillRewardManager MeleeKill
	{
		get
		{
			return Instance._meleeKillReward;
		}
	}

	public static ProgressSystem Progress
	{
		get
		{
			return Instance._progress;
		}
	}

	public static DifficultyManager Difficulty
	{
		get
		{
			return Instance._difficulty;
		}
	}

	public static MissionManager MissionManager
	{
		get
		{
			return Instance._missionManager;
		}
	}

	public static ObjectiveManager ObjectiveManager
	{
		get
		{
			return Instance._objectivemanager;
		}
	}

	/// <summary>
	/// Forwards to the objective manager, so it yields whatever objective that manager holds at the
	/// moment of the call.
	/// </summary>
	public static Objective Objective
	{
		get
		{
			return ObjectiveManager.Objective;
		}
	}

	public static WeaponManager WeaponManager
	{
		get
		{
			return Instance._weaponManager;
		}
	}

	public static Player Player
	{
		get
		{
			return Instance._player;
		}
	}

	public static ScopeManager ScopeManager
	{
		get
		{
			return Instance._scopeManager;
		}
	}

	public static SilencerManager SilencerManager
	{
		get
		{
			return Instance._silenceManager;
		}
	}

	public static MagazineManager MagazineManager
	{
		get
		{
			return Instance._magazineManager;
		}
	}

	public static Sound Sound
	{
		get
		{
			return Instance._sound;
		}
	}

	public static ArmorManager ArmorManager
	{
		get
		{
			return Instance._armorManager;
		}
	}

	public static GrenadesManager GrenadesManager
	{
		get
		{
			return Instance._grenadesManager;
		}
	}

	public static QualitySetter Quality
	{
		get
		{
			return Instance._qualitySetter;
		}
	}

	public static TutorialController Tutorial
	{
		get
		{
			return Instance._tutorial;
		}
	}

	public static ShopConfig ShopConfig
	{
		get
		{
			return Instance._shopConfig;
		}
	}

	public static IAPProcessor IAPProcessor
	{
		get
		{
			return Instance._iapProcessor;
		}
	}

	public static GameStats Stats
	{
		get
		{
			return Instance._gameStats;
		}
	}

	public static ChallengeManager Challenges
	{
		get
		{
			return Instance._challenges;
		}
	}

	public static IAPLoading IAPLoading
	{
		get
		{
			return Instance._iapLoading;
		}
	}

	public static ScriptSequenceManager SS
	{
		get
		{
			return Instance._scriptSequenceManager;
		}
	}

	public static FrequentKillerClub FrequentKillerClub
	{
		get
		{
			return Instance._frequentKillerClub;
		}
	}

	public static GlobalSound GlobalSound
	{
		get
		{
			return Instance._globalSound;
		}
	}

	public static RealTime RealTime
	{
		get
		{
			return Instance._realTime;
		}
	}

	public static OneTimeOffers OneTimeOffers
	{
		get
		{
			return Instance._oneTimeOffers;
		}
	}

	public static AndroidReceiver AndroidReceiver
	{
		get
		{
			return Instance._androidReceiver;
		}
	}

	/// <summary>
	/// Reads the stored flag directly from PlayerPrefs; when the key was never written, GetInt
	/// returns 0.
	/// </summary>
	public static int Has_HardIAP
	{
		get
		{
			return PlayerPrefs.GetInt("HARD_IAP");
		}
	}

	/// <summary>
	/// Instance accessor for the same config as the static ShopConfig, but read from this object
	/// without going through Instance.
	/// </summary>
	public ShopConfig shopConfig
	{
		get
		{
			return _shopConfig;
		}
	}

	public static Action GUIInitializationAction
	{
		get
		{
			return Instance._guiInitializationAction;
		}
		set
		{
			Instance._guiInitializationAction = value;
		}
	}

	public static bool ShouldContinueEndlessGameplay
	{
		get
		{
			return Instance._shouldContinueEndlessGameplay;
		}
		set
		{
			Instance._shouldContinueEndlessGameplay = value;
		}
	}

	public static bool ShouldTryAgainSpecialEvent
	{
		get
		{
			return Instance._shouldTryAgainSpecialEvent;
		}
		set
		{
			Instance._shouldTryAgainSpecialEvent = value;
		}
	}

	public static bool ShouldLoadGlobalTopList
	{
		get
		{
			return Instance._shouldLoadGlobalTopList;
		}
		set
		{
			Instance._shouldLoadGlobalTopList = value;
		}
	}

	/// <summary>
	/// Read every frame by LoadFromICloud to decide whether to hold its timer.
	/// </summary>
	public bool IsResolvingCloudDataConflict
	{
		get
		{
			return isResolvingCloudDataConflict;
		}
	}

	/// <summary>
	/// Visits the fields of Singleton with Instance as the object, then the fields of every
	/// component on the same game object with that component as the object. Singleton is itself one
	/// of those components, so its fields reach deleg a second time, and static fields are included
	/// in both passes.
	/// </summary>
	public static void ForEachField(FieldDelegate deleg)
	{
		FieldInfo[] fields = typeof(Singleton).GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
		foreach (FieldInfo field in fields)
		{
			deleg(field, Instance);
		}
		Component[] components = Instance.gameObject.GetComponents(typeof(Component));
		foreach (Component instance in components)
		{
			FieldInfo[] componentFields = instance.GetType().GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			foreach (FieldInfo field in componentFields)
			{
				deleg(field, instance);
			}
		}
	}

	/// <summary>
	/// Restarts endless mode with the last played type. The mission is marked active before its
	/// objective is created from it, and only then loaded; the flag is cleared last, so it still
	/// reads true until the load has been requested.
	/// </summary>
	public static void ContinueEndlessGameplay()
	{
		MissionManager.EndLessManager.SetMissionAsActive(MissionManager.LastMissionEndlessType);
		ObjectiveManager.CreateObjectiveByName(MissionManager.ActiveMission.Objective);
		MissionManager.LoadActiveMission();
		ShouldContinueEndlessGameplay = false;
	}

	/// <summary>
	/// Builds the special endless mission, then follows the same activate, objective and load order
	/// as ContinueEndlessGameplay before clearing the retry flag.
	/// </summary>
	public static void StartSpecialEvent()
	{
		SpecialAnalyticsKontagent.LogStart();
		MissionManager.EndLessManager.CreateSpecialMission();
		MissionManager.EndLessManager.SetMissionAsActive(EndLessMissionType.Special);
		ObjectiveManager.CreateObjectiveByName(MissionManager.ActiveMission.Objective);
		MissionManager.LoadActiveMission();
		ShouldTryAgainSpecialEvent = false;
	}

	/// <summary>
	/// Runs once per build of the singleton, called from Instance after Created and _instance are
	/// already set. Every static accessor used inside Init therefore returns this object instead of
	/// creating another.
	/// </summary>
	private void Init()
	{
		ExternalComponents.Init();
		DynamicConfig.Load();
		EndlessSpecial.Load();
		// Components are added in this order; the comments below point out the steps whose
		// position matters.
		_commonConfig = base.gameObject.AddComponent<CommonConfig>();
		_gameOptions = base.gameObject.AddComponent<GameOptions>();
		_meleeKillReward = base.gameObject.AddComponent<MeleeKillRewardManager>();
		_progress = base.gameObject.AddComponent<ProgressSystem>();
		_difficulty = base.gameObject.AddComponent<DifficultyManager>();
		_objectivemanager = base.gameObject.AddComponent<ObjectiveManager>();
		_weaponManager = base.gameObject.AddComponent<WeaponManager>();
		_player = base.gameObject.AddComponent<Player>();
		_scopeManager = base.gameObject.AddComponent<ScopeManager>();
		_silenceManager = base.gameObject.AddComponent<SilencerManager>();
		_magazineManager = base.gameObject.AddComponent<MagazineManager>();
		_qualitySetter = base.gameObject.AddComponent<QualitySetter>();
		_sound = base.gameObject.AddComponent<Sound>();
		_armorManager = base.gameObject.AddComponent<ArmorManager>();
		_grenadesManager = base.gameObject.AddComponent<GrenadesManager>();
		_gameStats = base.gameObject.AddComponent<GameStats>();
		_frequentKillerClub = base.gameObject.AddComponent<FrequentKillerClub>();
		_androidReceiver = base.gameObject.AddComponent<AndroidReceiver>();
		_tutorial = base.gameObject.AddComponent<TutorialController>();
		_scriptSequenceManager = base.gameObject.AddComponent<ScriptSequenceManager>();
		_iapLoading = base.gameObject.AddComponent<IAPLoading>();
		// The shop config is loaded after IAPLoading exists but before MissionManager is added.
		// The MissionManager null check inside LoadShopConfig is therefore false here, and
		// special-event discounts are skipped on this first load.
		LoadShopConfig();
		_missionManager = base.gameObject.AddComponent<MissionManager>();
		// Copies the notification manager's enabled state into the options.
		_gameOptions.NotificationsEnable.Set(ANotificationManager.IsEnabled());
		Zenmetor.Plugins.AInAppPurchase.AInAppPurchase.Init(base.gameObject);
		// Store items are queried only after the purchase plugin has been initialised on this game
		// object.
		IAPLoading.QueryStoreItems();
		_player.Init();
		DailyBonus.Init();
		_oneTimeOffers = OneTimeOffers.Create(base.transform);
		RequiredAfterShopConfigLoading();
		// These helpers are parented to this transform, so they share its DontDestroyOnLoad
		// lifetime and are destroyed with it on a return to scene 0.
		_globalSound = GlobalSound.Create();
		_globalSound.transform.parent = base.transform;
		_realTime = RealTime.Create();
		_realTime.transform.parent = base.transform;
		_challenges = ChallengeManager.Create();
		_challenges.transform.parent = base.transform;
		_challenges.Init();
		// Every handler added here is removed again in OnLevelWasLoaded before the object is
		// destroyed. A new subscription needs a matching removal there, or the static event keeps
		// a reference to the dead instance.
		Zenmetor.Plugins.ASocial.Facebook.FacebookLoginHandler += onFacebookLoginComplete;
		Zenmetor.Plugins.AAds.VideoAds.VideoAdsAwarded += HandleVideoAdsAward;
		Zenmetor.Plugins.ASocial.PlayGameServices.onConnectedToPGSHandler += onConnectedToPGS;
		Zenmetor.Plugins.ASocial.PlayGameServices.onConnectionToPGSFailed += onConnectionToPGSFailed;
		Zenmetor.Plugins.ASocial.PlayGameServices.onDisconnectedFromPGSHandler += onDisconnectedFromPGSHandler;
		Zenmetor.Plugins.ASocial.PlayGameServices.onCloudLoadSuccessHandler += onCloudLoadSuccess;
		Zenmetor.Plugins.ASocial.PlayGameServices.onCloudLoadNoDataHandler += onCloudLoadNoData;
		Zenmetor.Plugins.ASocial.PlayGameServices.onCloudLoadNetworkErrorHandler += onCloudLoadNetworkError;
		Zenmetor.Plugins.ASocial.PlayGameServices.onCloudConflictHandler += onCloudConflictHandler;
		Zenmetor.Plugins.ASocial.PlayGameServices.onLeaderboardScoresRetrievalCompleteHandler += onLeaderboardScoresRetrieval;
		Zenmetor.Plugins.ASocial.PlayGameServices.onLeaderboardScoresRetrievalCompleteNoDataHandler += onLeaderboardScoresNoData;
		Zenmetor.Plugins.ASocial.PlayGameServices.onLeaderboardScoresRetrievalFailedHandler += onLeaderboardScoresFailed;
		// These run last, after GameOptions exists, because the volume callback installed by
		// SetGameVolume writes to it.
		CheckForDebugDecorator();
		SetGameVolume();
	}

	/// <summary>
	/// When the marker file exists in persistent storage, every translated string is shown as a
	/// fixed marker and every untranslated one as its id and context wrapped in #^ and ^#. Example:
	/// id OK, context menu, no translation gives #^OK^menu^#. Without the file, nothing changes.
	/// </summary>
	private void CheckForDebugDecorator()
	{
		string path = Path.Combine(Application.persistentDataPath, "localization_decorate_strings.txt");
		if (File.Exists(path))
		{
			Zenmetor.Localization.Strings.Manager.UntranslatedStringHandler = ((string context, string id) => null);
			Zenmetor.Localization.Strings.Manager.StringDecorator = ((string context, string id, string s) => (s == null) ? ("#^" + id + "^" + context + "^#") : "###");
		}
	}

	/// <summary>
	/// Installs the volume callback before calling the native side. Only "1" and "0" have any
	/// effect: they set sound, game music and menu music together to full volume or to mute, and
	/// any other string is ignored.
	/// </summary>
	private void SetGameVolume()
	{
		AndroidReceiver.callbackHandler = delegate(string volume)
		{
			if (volume == "1")
			{
				GameOptions.SoundVolume.Set(1f);
				GameOptions.GameMusicVolume.Set(1f);
				GameOptions.MenuMusicVolume.Set(1f);
			}
			else
			{
				if (volume == "0")
				{
					GameOptions.SoundVolume.Set(0f);
					GameOptions.GameMusicVolume.Set(0f);
					GameOptions.MenuMusicVolume.Set(0f);
				}
			}
		};
		CallAndroidUtil.CallAndroid("SetGameVolume");
	}

	/// <summary>
	/// Builds the shop config from a base file and an override file, each read from the config
	/// cache or, failing that, from the asset bundle. Override returns the merged config, which
	/// replaces _shopConfig. Special-event discounts are applied only when a mission manager and a
	/// special event exist, and then the new-item ranges are recomputed from the merged config.
	/// </summary>
	public void LoadShopConfig()
	{
		_shopConfig = LoadOverrideableConfig("Stores", global::ShopConfig.Load);
		ShopOverride other = LoadOverrideableConfig("StoresOverride", ShopOverride.Load);
		_shopConfig = _shopConfig.Override(other);
		if (MissionManager != null && MissionManager.EndLessManager.SpecialEvent != null)
		{
			MissionManager.EndLessManager.SpecialEvent.ApplyDiscounts();
		}
		CalculateInventoryShopItemsNewRanges();
	}

	/// <summary>
	/// Marks each inventory item as new until the next higher unlock level found among all
	/// inventory items. Example: unlock levels 1, 3, 5 and 8 give an item at 3 newUntilLevel 5, and
	/// an item at 8 newUntilEnd, since no higher level exists. Items below level 2 get their own
	/// level.
	/// </summary>
	private void CalculateInventoryShopItemsNewRanges()
	{
		// The first pass collects each distinct unlock level; the list must be sorted before the
		// BinarySearch below gives valid results.
		List<int> unlockLevels = new List<int>();
		unlockLevels.Clear();
		foreach (ShopConfigGroup rawGroup in ShopConfig.rawGroups)
		{
			if (rawGroup.itemRefs != null)
			{
				foreach (ShopConfigGroup.Reference rawItemRef in rawGroup.rawItemRefs)
				{
					InventoryShopItem inventoryShopItem = rawItemRef.item as InventoryShopItem;
					if (inventoryShopItem != null && !unlockLevels.Contains(inventoryShopItem.unlockLevel))
					{
						unlockLevels.Add(inventoryShopItem.unlockLevel);
					}
				}
			}
		}
		unlockLevels.Sort();
		foreach (ShopConfigGroup rawGroup in ShopConfig.rawGroups)
		{
			if (rawGroup.itemRefs != null)
			{
				foreach (ShopConfigGroup.Reference rawItemRef in rawGroup.rawItemRefs)
				{
					InventoryShopItem inventoryShopItem = rawItemRef.item as InventoryShopItem;
					if (inventoryShopItem != null)
					{
						// Reset first, so a recomputation after a reload does not keep an end flag
						// from an earlier run.
						inventoryShopItem.newUntilEnd = false;
						if (2 > inventoryShopItem.unlockLevel)
						{
							inventoryShopItem.newUntilLevel = inventoryShopItem.unlockLevel;
						}
						else
						{
							// The first pass added every inventory item's level, so index points
							// at this item's own entry and index + 1 at the next higher level.
							int index = unlockLevels.BinarySearch(inventoryShopItem.unlockLevel);
							if (index >= 0 && index < unlockLevels.Count)
							{
								index++;
								if (unlockLevels.Count == index)
								{
									inventoryShopItem.newUntilEnd = true;
								}
								else
								{
									inventoryShopItem.newUntilLevel = unlockLevels[index];
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Reveals references that are explicitly hidden (visible set to false) once their inventory
	/// item has been purchased, so bought items stay listed. Weapon upgrades and references with no
	/// visible value are left as they are. GUIUtils is notified afterwards, so it sees the final
	/// visibility.
	/// </summary>
	public void RequiredAfterShopConfigLoading()
	{
		foreach (ShopConfigGroup rawGroup in ShopConfig.rawGroups)
		{
			if (rawGroup.itemRefs != null)
			{
				foreach (ShopConfigGroup.Reference rawItemRef in rawGroup.rawItemRefs)
				{
					if (rawItemRef.visible.HasValue && !rawItemRef.visible.Value)
					{
						InventoryShopItem inventoryShopItem = rawItemRef.item as InventoryShopItem;
						if (inventoryShopItem != null && !(inventoryShopItem is WeaponUpgradeShopItem) && inventoryShopItem.IsPurchaised())
						{
							rawItemRef.visible = true;
						}
					}
				}
			}
		}
		GUIUtils.OnShopConfigLoaded();
	}

	/// <summary>
	/// Prefers the cached copy of the file; any exception while reading it makes the method fall
	/// back to the copy in the asset bundle. The stream is closed as soon as loadDelegate returns,
	/// so the parser must read everything it needs before returning.
	/// </summary>
	private T LoadOverrideableConfig<T>(string filename, Func<Stream, T> loadDelegate)
	{
		byte[] bytes = null;
		try
		{
			bytes = StorageManager.ReadFromLocation(Utils.GetConfigsCachePath(filename));
		}
		catch (Exception)
		{
			TextAsset textAsset = Utils.LoadXMLConfigFromAssetBundleAsTextAsset(filename);
			bytes = textAsset.bytes;
		}
		MemoryStream memoryStream = new MemoryStream(bytes);
		T result = loadDelegate(memoryStream);
		memoryStream.Close();
		bytes = null;
		return result;
	}

	public static bool Created
	{
		get;
		private set;
	}

	/// <summary>
	/// Lazily creates the singleton on first access. Created is set, the object is marked
	/// DontDestroyOnLoad and _instance is assigned, all before Init runs, so the many static
	/// accessors Init reaches return this same object rather than creating a second one.
	/// </summary>
	public static Singleton Instance
	{
		get
		{
			Singleton result;
			if (Created)
			{
				result = _instance;
			}
			else
			{
				GameObject gameObject = new GameObject("Singleton");
				Created = true;
				UnityEngine.Object.DontDestroyOnLoad(gameObject);
				_instance = gameObject.AddComponent<Singleton>();
				_instance.Init();
				result = _instance;
			}
			return result;
		}
	}

	/// <summary>
	/// Both overloads run the cleanup as a coroutine on the singleton. The callback, if any, fires
	/// only after unused assets are unloaded and a managed collection with pending finalizers has
	/// finished.
	/// </summary>
	public static void GC()
	{
		Instance.StartGC(null);
	}

	public static void GC(Action onGCCompleted)
	{
		Instance.StartGC(onGCCompleted);
	}

	private void StartGC(Action onGCCompleted)
	{
		StartCoroutine(ProcessGarbageCollection(onGCCompleted));
	}

	/// <summary>
	/// Waits for the asset unload to complete before collecting, so memory released by the unload
	/// can be reclaimed in the same pass. The coroutine runs on this object, so destroying the
	/// object on a return to scene 0 stops it before the callback.
	/// </summary>
	private System.Collections.IEnumerator ProcessGarbageCollection(Action onGCCompleted)
	{
		AsyncOperation async = Resources.UnloadUnusedAssets();
		yield return async;
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		if (onGCCompleted != null)
		{
			onGCCompleted();
		}
	}

	private void OnShowExitPromtNo()
	{
		World.IsPaused = false;
	}

	/// <summary>
	/// Handles the Escape key, which on Android is also the back button. With no popup open, it
	/// exits during the tutorial, opens settings or triggers the revive die action during gameplay,
	/// then presses an on-screen back button or exits from the safehouse. With a popup open, it
	/// acts on only one popup.
	/// </summary>
	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			PopupWindow popupWindow = (PopupWindow)UnityEngine.Object.FindObjectOfType(typeof(PopupWindow));
			SafehouseScreen safehouseScreen = (SafehouseScreen)UnityEngine.Object.FindObjectOfType(typeof(SafehouseScreen));
			UnityEngine.Object[] buttons = UnityEngine.Object.FindObjectsOfType(typeof(UIButton));
			HUD_Controls hudControls = (HUD_Controls)UnityEngine.Object.FindObjectOfType(typeof(HUD_Controls));
			MissionResult missionResult = (MissionResult)UnityEngine.Object.FindObjectOfType(typeof(MissionResult));
			RateMePopupWindow rateMePopupWindow = (RateMePopupWindow)UnityEngine.Object.FindObjectOfType(typeof(RateMePopupWindow));
			Loading loading = (Loading)UnityEngine.Object.FindObjectOfType(typeof(Loading));
			EndlessResultsPopup endlessResultsPopup = (EndlessResultsPopup)UnityEngine.Object.FindObjectOfType(typeof(EndlessResultsPopup));
			if (popupWindow == null)
			{
				// The tutorial check comes first and returns, so during the tutorial the back
				// button exits the game instead of navigating.
				if (Tutorial.InProgress)
				{
					CallAndroidUtil.CallAndroid("ExitGame");
					return;
				}
				if (!Tutorial.InProgress && loading == null && hudControls != null)
				{
					// Gameplay HUD without a revive prompt: the world and its sounds are paused
					// and the settings screen is opened from the asset bundle.
					if (!hudControls.Revive.IsActive)
					{
						World.IsPaused = true;
						World.PlayerController.PauseSounds();
						GameObject gameObject = Utils.LoadAndInstantiateFromAssetBundles("Assets/GUI/Prefabs/Options/Settings.prefab");
						gameObject.GetComponent<Options>().Init();
					}
					else
					{
						// During a revive prompt, the die button is looked up under the panel for
						// the current mission kind, and the die action runs only when that button
						// exists.
						if (MissionManager.ActiveMission.IsEndlessSpecial)
						{
							reviveRoot = GameObject.Find("SpecialEvent");
						}
						else
						{
							reviveRoot = GameObject.Find("Regular");
						}
						UIButton dieButton = Utils.FindComponent<UIButton>(reviveRoot, "DieButton");
						if (dieButton != null)
						{
							hudControls.Revive.DieImpl();
						}
					}
				}
				// This scan also runs after the HUD branch. The first UIButton named BackButton
				// causes a single GoBack, and only when none is found does the safehouse screen
				// exit the game.
				bool backButtonPressed = false;
				if (buttons != null)
				{
					foreach (UIButton button in buttons)
					{
						if (button.name.Equals("BackButton"))
						{
							CommonGUI._screensManager.GoBack();
							backButtonPressed = true;
							break;
						}
					}
				}
				if (!backButtonPressed && safehouseScreen != null)
				{
					CallAndroidUtil.CallAndroid("ExitGame");
				}
			}
			else
			{
				if (popupWindow != null)
				{
					// Picks the popup with the smallest z among all open popups; the actions below
					// apply to that one.
					PopupWindow[] popupWindows = UnityEngine.Object.FindObjectsOfType(typeof(PopupWindow)) as PopupWindow[];
					foreach (PopupWindow otherPopupWindow in popupWindows)
					{
						if (popupWindow.transform.position.z > otherPopupWindow.transform.position.z)
						{
							popupWindow = otherPopupWindow;
						}
					}
					// A mission result is confirmed and closed unless a rate-me popup is also
					// open. Endless results go through their own exit, logging first when the run
					// was a win. Any other popup is simply closed.
					if (missionResult != null && rateMePopupWindow == null)
					{
						missionResult.OnOKButtonPressed();
						popupWindow.Close();
					}
					else if (endlessResultsPopup != null)
					{
						if (endlessResultsPopup.isWin)
						{
							KillingSpreeAnalytics.LogStoreButtonPressed();
						}
						endlessResultsPopup.OnExit();
					}
					else
					{
						popupWindow.Close();
					}
				}
			}
		}
	}

	/// <summary>
	/// Going to the background flushes cached storage and analytics data and ends the tracked
	/// sessions, with an extra sync on one store build. Returning starts the sessions again and
	/// refreshes social access. One-time offers are notified in both directions once they exist.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (null != _oneTimeOffers)
		{
			_oneTimeOffers.OnPause(pause);
		}
		if (pause)
		{
			StorageManagerCached.Flush();
			AStats.Flurry.EndSession();
			KontagentHelper.EndSession();
			if (AJavaTools.Properties.IsBuildAmazon())
			{
				Zenmetor.Plugins.ASocial.Amazon.SyncOnExit();
			}
			FlurryCache.Flush();
		}
		else
		{
			AStats.Flurry.StartSession();
			KontagentHelper.StartSession();
			Zenmetor.Plugins.ASocial.Facebook.ExtendAccess();
		}
	}

	/// <summary>
	/// Ends gameplay for the objective manager first and then for the player.
	/// </summary>
	public static void OnGameplayEnd()
	{
		ObjectiveManager.OnGameplayEnd();
		Player.OnGameplayEnd();
	}

	/// <summary>
	/// Loading scene 0 makes OnLevelWasLoaded destroy this singleton, so the next access to
	/// Instance rebuilds it and runs Init against the reloaded save.
	/// </summary>
	public void MainReset()
	{
		Analytics.LogGameRestart();
		Application.LoadLevel(0);
	}

	/// <summary>
	/// Flushes cached storage first, while the plugins below are still running, then detaches
	/// handlers, ends sessions and shuts down the purchase plugin.
	/// </summary>
	public void OnApplicationQuit()
	{
		StorageManagerCached.Flush();
		Zenmetor.Plugins.ASocial.Facebook.FacebookLoginHandler -= onFacebookLoginComplete;
		Zenmetor.Plugins.ASocial.PlayGameServices.onConnectedToPGSHandler -= onConnectedToPGS;
		Zenmetor.Plugins.ASocial.PlayGameServices.onConnectionToPGSFailed -= onConnectionToPGSFailed;
		Zenmetor.Plugins.ASocial.PlayGameServices.onDisconnectedFromPGSHandler -= onDisconnectedFromPGSHandler;
		Zenmetor.Plugins.ASocial.PlayGameServices.onCloudLoadSuccessHandler -= onCloudLoadSuccess;
		Zenmetor.Plugins.ASocial.PlayGameServices.onCloudLoadNoDataHandler -= onCloudLoadNoData;
		Zenmetor.Plugins.ASocial.PlayGameServices.onCloudLoadNetworkErrorHandler -= onCloudLoadNetworkError;
		Zenmetor.Plugins.ASocial.PlayGameServices.onCloudConflictHandler -= onCloudConflictHandler;
		AStats.Flurry.EndSession();
		KontagentHelper.EndSession();
		if (AJavaTools.Properties.IsBuildAmazon())
		{
			Zenmetor.Plugins.ASocial.Amazon.SyncOnExit();
		}
		Zenmetor.Plugins.AInAppPurchase.AInAppPurchase.Destroy();
	}

	private void OnLevelWasLoaded(int level)
	{
		// Level 0 is the boot scene. Returning to it destroys this singleton, removes the static
		// handlers Init added, and clears Created and _instance, so the next access to Instance
		// builds a fresh one and runs Init again.
		if (level == 0 && Created)
		{
			Zenmetor.Plugins.ASocial.Facebook.FacebookLoginHandler -= onFacebookLoginComplete;
			Zenmetor.Plugins.AAds.VideoAds.VideoAdsAwarded -= HandleVideoAdsAward;
			Zenmetor.Plugins.ASocial.PlayGameServices.onConnectedToPGSHandler -= onConnectedToPGS;
			Zenmetor.Plugins.ASocial.PlayGameServices.onConnectionToPGSFailed -= onConnectionToPGSFailed;
			Zenmetor.Plugins.ASocial.PlayGameServices.onDisconnectedFromPGSHandler -= onDisconnectedFromPGSHandler;
			Zenmetor.Plugins.ASocial.PlayGameServices.onCloudLoadSuccessHandler -= onCloudLoadSuccess;
			Zenmetor.Plugins.ASocial.PlayGameServices.onCloudLoadNoDataHandler -= onCloudLoadNoData;
			Zenmetor.Plugins.ASocial.PlayGameServices.onCloudLoadNetworkErrorHandler -= onCloudLoadNetworkError;
			Zenmetor.Plugins.ASocial.PlayGameServices.onCloudConflictHandler -= onCloudConflictHandler;
			Zenmetor.Plugins.ASocial.PlayGameServices.onLeaderboardScoresRetrievalCompleteHandler -= onLeaderboardScoresRetrieval;
			Zenmetor.Plugins.ASocial.PlayGameServices.onLeaderboardScoresRetrievalCompleteNoDataHandler -= onLeaderboardScoresNoData;
			Zenmetor.Plugins.ASocial.PlayGameServices.onLeaderboardScoresRetrievalFailedHandler -= onLeaderboardScoresFailed;
			UnityEngine.Object.DestroyImmediate(base.gameObject);
			Created = false;
			_instance = null;
			// Collection runs after the static reference is cleared, so the destroyed object is no
			// longer reachable through _instance.
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
		}
	}

	/// <summary>
	/// Only a connected status with FBlogin set publishes a post. The post data is a flat array of
	/// six key and value pairs: message, link, caption, description, name and picture. Cancelled
	/// and failed logins are only logged.
	/// </summary>
	private void onFacebookLoginComplete(object sender, Zenmetor.Plugins.ASocial.FacebookEventArgs args)
	{
		if (args.GetStatus() == Zenmetor.Plugins.ASocial.FacebookEventArgs.FaceBookLoginStatus.CONNECTED)
		{
			Debug.Log("Facebook login success!!!");
			if (FBlogin)
			{
				Zenmetor.Plugins.ASocial.Facebook.Post(new string[12]
				{
					"message",
					"Contract Killer 2",
					"link",
					DynamicConfig.FacebookAppLink,
					"caption",
					FacebookManager.post_caption,
					"description",
					FacebookManager.post_description,
					"name",
					FacebookManager.post_name,
					"picture",
					DynamicConfig.FacebookAppIconLink
				});
			}
		}
		else
		{
			if (args.GetStatus() == Zenmetor.Plugins.ASocial.FacebookEventArgs.FaceBookLoginStatus.CANCELLED)
			{
				Debug.Log("Facebook login cancelled!!!");
			}
			else
			{
				if (args.GetStatus() == Zenmetor.Plugins.ASocial.FacebookEventArgs.FaceBookLoginStatus.FAILED)
				{
					Debug.Log("Facebook login failed!!!");
				}
			}
		}
	}

	/// <summary>
	/// Each reward adds its amount as hard currency under an item name chosen from its network
	/// string. Two known network names get their own item name, while a null or unknown network
	/// keeps the generic in-game award name. A single popup then reports e.Amount for the whole
	/// event, with no close button and no currency bar.
	/// </summary>
	private void HandleVideoAdsAward(object sender, Zenmetor.Plugins.AAds.VideoAdsAwardEventArgs e)
	{
		foreach (Zenmetor.Plugins.AAds.VideoAdsReward reward in e.Rewards)
		{
			string description = string.Format("Video ad: network='{0}', currency='{1}'", reward.Network, reward.Currency);
			string itemName = "CREDIT_IN_GAME_AWARD";
			string network = reward.Network;
			if (network != null)
			{
				if (!(network == "adcolony"))
				{
					if (network == "flurry")
					{
						itemName = "CREDIT_FLURRY_AWARD";
					}
				}
				else
				{
					itemName = "CREDIT_AD_COLONY_AWARD";
				}
			}
			Player.AddHardCurrency(reward.Amount, Player.CurrencySource.VideoAds, itemName, description, null);
		}
		PopupWindow popupWindow = PopupsManager.CreateOKPopupWindow(Zenmetor.Localization.Strings.GetString("Congratulations"), string.Format(Zenmetor.Localization.Strings.GetStringFormat("You received {0} Credits for watching video", e.Amount), new object[0]), null, false);
		popupWindow.RemoveCloseButton();
		popupWindow.RemoveCurrency();
	}

	/// <summary>
	/// Starts a cloud load, then waits frame by frame for timeout seconds, resetting the timer
	/// while a conflict prompt is open. Example: timeout 10, with a conflict raised at 4 seconds
	/// and answered at 6, ends the wait about 16 seconds after the start.
	/// </summary>
	public System.Collections.IEnumerator LoadFromICloud(float timeout, ICloudResult icr)
	{
		Zenmetor.Plugins.ASocial.PlayGameServices.LoadFromCloud();
		float timer = timeout;
		while (timer >= 0f)
		{
			if (IsResolvingCloudDataConflict)
			{
				timer = timeout;
			}
			else
			{
				timer -= Time.deltaTime;
			}
			yield return null;
		}
		// Whatever save the plugin holds after the wait is used. Non-null data is written to the
		// local save file, the storage cache is reloaded and scene 0 is requested, and icr gets
		// true after MainReset; null data gives icr false.
		byte[] data = Zenmetor.Plugins.ASocial.PlayGameServices.GetcloudSave();
		if (data != null)
		{
			StorageManager.WriteToLocation(Path.Combine(AJavaTools.GameInfo.GetFilesPath(), "save"), Path.Combine(AJavaTools.GameInfo.GetFilesPath(), "save"), data);
			Debug.Log("<<Data>>::" + StorageManagerCached.GetHexStringFrom(data));
			StorageManagerCached.Reload();
			MainReset();
			Debug.Log("success to open cloud file");
			if (icr != null)
			{
				icr(true);
			}
		}
		else
		{
			if (icr != null)
			{
				icr(false);
			}
			Debug.Log("fail to open cloud file");
		}
	}

	/// <summary>
	/// On success, shows a native alert whose answer is sent by name to this object's ResetGame
	/// method. On failure, marks the cloud load as done with an error and shows nothing.
	/// </summary>
	public void LoadCloudResult(bool success)
	{
		if (success)
		{
			AJavaTools.UI.ShowAlert(base.name, "ResetGame", Zenmetor.Localization.Strings.GetString("ATTENTION"), Zenmetor.Localization.Strings.GetString("CLOUD_SAVE_FILE_LOADED"), Zenmetor.Localization.Strings.GetString("OK"), string.Empty, string.Empty);
		}
		else
		{
			cloudLoadError = true;
			loadingFromCloudDone = true;
		}
	}

	/// <summary>
	/// Closes one open popup, if any, and shows a result popup without a close button, so OK is the
	/// only way out. On success its action is ResetGame, which marks the cloud load as done; on
	/// failure, both static flags are set right away.
	/// </summary>
	public void LoadICloudResult(bool success)
	{
		string title = string.Empty;
		string text = string.Empty;
		Action action = null;
		if (success)
		{
			title = Zenmetor.Localization.Strings.GetString("iCloudLoadSuccess(title)");
			text = Zenmetor.Localization.Strings.GetString("iCloudLoadSuccess(text)");
			action = ResetGame;
		}
		else
		{
			cloudLoadError = true;
			loadingFromCloudDone = true;
			title = Zenmetor.Localization.Strings.GetString("iCloudLoadFailed(title)");
			text = Zenmetor.Localization.Strings.GetString("iCloudLoadFailed(text)");
		}
		PopupWindow popupWindow = (PopupWindow)UnityEngine.Object.FindObjectOfType(typeof(PopupWindow));
		if (popupWindow != null)
		{
			popupWindow.Close();
		}
		PopupWindow resultPopupWindow = PopupsManager.CreateOKPopupWindow(title, text, action, true);
		resultPopupWindow.RemoveCloseButton();
	}

	/// <summary>
	/// This handler and the two after it only write to the log.
	/// </summary>
	public static void onCloudLoadSuccess(object sender, EventArgs args)
	{
		Debug.Log("onCloudLoadSuccess success");
	}

	public static void onCloudLoadNoData(object sender, EventArgs args)
	{
		Debug.Log("onCloudLoadNoData");
	}

	public static void onCloudLoadNetworkError(object sender, EventArgs args)
	{
		Debug.Log("onCloudLoadNetworkError");
	}

	/// <summary>
	/// On first launch, the conflict is resolved with true without asking, and the load is
	/// restarted. Otherwise the flag is raised, which holds LoadFromICloud, and a native alert
	/// shows both save sizes, treating a missing array as 0 bytes; its answer is sent back to
	/// Resolver by name.
	/// </summary>
	private void onCloudConflictHandler(object sender, EventArgs args)
	{
		if (AJavaTools.Util.IsFirstLaunch())
		{
			Zenmetor.Plugins.ASocial.PlayGameServices.ResolveConflict(true);
			isResolvingCloudDataConflict = false;
			Zenmetor.Plugins.ASocial.PlayGameServices.LoadFromCloud();
		}
		else
		{
			isResolvingCloudDataConflict = true;
			byte[] cloudSave = Zenmetor.Plugins.ASocial.PlayGameServices.GetcloudSave();
			byte[] cloudSaveServerData = Zenmetor.Plugins.ASocial.PlayGameServices.GetCloudSaveServerData();
			AJavaTools.UI.ShowAlert(base.name, "Resolver", "Cloud Data and Local Data Conflicted!", string.Concat(Zenmetor.Localization.Strings.GetString("LOCAL_DATA_SIZE"), "=", (cloudSave != null) ? cloudSave.Length.ToString() : "0", Zenmetor.Localization.Strings.GetString("BYTES"), "\n", Zenmetor.Localization.Strings.GetString("DATA_SIZE"), "=", (cloudSaveServerData != null) ? cloudSaveServerData.Length.ToString() : "0", Zenmetor.Localization.Strings.GetString("BYTES"), "\n", Zenmetor.Localization.Strings.GetString("RESOLVE_USING"), "\n"), "ServerData", "LocalData", string.Empty);
		}
	}

	/// <summary>
	/// Parses the alert answer as an integer. -1 resolves with true, clears the flag and starts a
	/// fresh 10-second cloud load reported through LoadICloudResult. -2 resolves with false and
	/// clears the flag. Any other value leaves the conflict flag set. A null string converts to 0,
	/// and a non-numeric string throws.
	/// </summary>
	private void Resolver(string info)
	{
		int answer = Convert.ToInt32(info);
		if (answer != -1)
		{
			if (answer == -2)
			{
				Zenmetor.Plugins.ASocial.PlayGameServices.ResolveConflict(false);
				isResolvingCloudDataConflict = false;
			}
		}
		else
		{
			Zenmetor.Plugins.ASocial.PlayGameServices.ResolveConflict(true);
			isResolvingCloudDataConflict = false;
			StartCoroutine(LoadFromICloud(10f, LoadICloudResult));
		}
	}

	/// <summary>
	/// Only sets loadingFromCloudDone; it does not reload anything itself.
	/// </summary>
	private void ResetGame()
	{
		loadingFromCloudDone = true;
	}

	/// <summary>
	/// On connect, achievements and leaderboards are checked and buffered before the sign-in button
	/// is refreshed. Disconnects and failed connections only refresh the button.
	/// </summary>
	private void onConnectedToPGS(object sender, EventArgs args)
	{
		Debug.Log("onConnectedToPGS");
		SocialHelper.CheckAchievementsAndLeaderBoards();
		SocialHelper.BufferLeaderBoards();
		SetGPlusButtonState();
	}

	private void onDisconnectedFromPGSHandler(object sender, EventArgs args)
	{
		Debug.Log("onDisconnectedFromPGSHandler");
		SetGPlusButtonState();
	}

	private void onConnectionToPGSFailed(object sender, EventArgs args)
	{
		Debug.Log("onConnectionToPGSFailed");
		SetGPlusButtonState();
	}

	/// <summary>
	/// Top scores per board, filled by onLeaderboardScoresRetrieval and null until that board has
	/// answered.
	/// </summary>
	public static List<Zenmetor.Plugins.ASocial.PlayGameServices.RetrievedTopLeaderboard> as_leaderboards;

	public static List<Zenmetor.Plugins.ASocial.PlayGameServices.RetrievedTopLeaderboard> ss_leaderboards;

	public static List<Zenmetor.Plugins.ASocial.PlayGameServices.RetrievedTopLeaderboard> cs_leaderboards;

	/// <summary>
	/// Stores the retrieved scores in the list that matches the board ID (assault, sniper or
	/// combined). Any other ID is ignored, and a new answer replaces the previous list.
	/// </summary>
	private void onLeaderboardScoresRetrieval(object sender, Zenmetor.Plugins.ASocial.RetrievedTopScoresLeaderboardArgs args)
	{
		Debug.Log("onLeaderboardScoresRetrieval");
		if (args.mLeaderboardID == "CONTRACTKILLER2_BOARD_ASSAULT_SCORE")
		{
			as_leaderboards = args.mLeaderboards;
		}
		else
		{
			if (args.mLeaderboardID == "CONTRACTKILLER2_BOARD_SNIPER_SCORE")
			{
				ss_leaderboards = args.mLeaderboards;
			}
			else
			{
				if (args.mLeaderboardID == "CONTRACTKILLER2_BOARD_COMBINED_SCORE")
				{
					cs_leaderboards = args.mLeaderboards;
				}
			}
		}
	}

	private void onLeaderboardScoresNoData(object sender, Zenmetor.Plugins.ASocial.RetrievedTopScoresLeaderboardArgs args)
	{
		Debug.Log("onLeaderboardScoresNoData");
	}

	private void onLeaderboardScoresFailed(object sender, EventArgs args)
	{
		Debug.Log("onLeaderboardScoresFailed");
	}

	/// <summary>
	/// Runs only on devices with Play services. Once both the button and the controller clone are
	/// found, it shows the controller when signed in and the plain button otherwise, refreshing
	/// that one's members. The visible one is moved beside the more-games button with offset (34,
	/// 30) when there is no Facebook login, otherwise beside the leaderboards button with offset
	/// (28, 30). Example: a more-games button at (100, 50, 0) puts it at (134, 80, 0).
	/// </summary>
	private void SetGPlusButtonState()
	{
		if (Zenmetor.Plugins.ASocial.PlayGameServices.IsPlayServicesSupportedOnDevice())
		{
			// Unity reports destroyed objects as null, so after a scene change these caches are
			// refilled by name, and they stay empty where the clones do not exist.
			if (gPlusButton == null)
			{
				gPlusButton = GameObject.Find("GPButton(Clone)");
			}
			if (gPlusController == null)
			{
				gPlusController = GameObject.Find("GPlusController(Clone)");
			}
			if (gPlusButton != null && gPlusController != null)
			{
				SafehouseScreen safehouseScreen = (SafehouseScreen)UnityEngine.Object.FindObjectOfType(typeof(SafehouseScreen));
				UIButton leaderboardsButton = Utils.FindComponent<UIButton>(safehouseScreen.gameObject, "LeaderboardsButton");
				UIButton moreGamesButton = Utils.FindComponent<UIButton>(safehouseScreen.gameObject, "MoreGamesButton");
				if (Zenmetor.Plugins.ASocial.PlayGameServices.IsSignedIn)
				{
					gPlusButton.SetActiveRecursively(false);
					gPlusController.SetActiveRecursively(true);
					gPlusController.GetComponent<CompositeButton>().FillMembers();
				}
				else
				{
					gPlusController.SetActiveRecursively(false);
					gPlusButton.SetActiveRecursively(true);
					gPlusButton.GetComponent<CompositeButton>().FillMembers();
				}
				if (!FacebookManager.IsLoggedIn())
				{
					if (Zenmetor.Plugins.ASocial.PlayGameServices.IsSignedIn)
					{
						gPlusController.transform.parent = moreGamesButton.transform.parent;
						gPlusController.transform.localPosition = moreGamesButton.transform.localPosition + new Vector3(34f, 30f, 0f);
					}
					else
					{
						gPlusButton.transform.parent = moreGamesButton.transform.parent;
						gPlusButton.transform.localPosition = moreGamesButton.transform.localPosition + new Vector3(34f, 30f, 0f);
					}
				}
				else
				{
					if (Zenmetor.Plugins.ASocial.PlayGameServices.IsSignedIn)
					{
						gPlusController.transform.parent = leaderboardsButton.transform.parent;
						gPlusController.transform.localPosition = leaderboardsButton.transform.localPosition + new Vector3(28f, 30f, 0f);
					}
					else
					{
						gPlusButton.transform.parent = leaderboardsButton.transform.parent;
						gPlusButton.transform.localPosition = leaderboardsButton.transform.localPosition + new Vector3(28f, 30f, 0f);
					}
				}
			}
		}
	}
}
