using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

public class Singleton : MonoBehaviour , IShopConfigProvider
{
	public class Info : IEquatable<Info>
	{
		public Type ComponentType;

		public string FieldName;

		public Info(Type componentType, string fieldName)
		{
			ComponentType = componentType;
			FieldName = fieldName;
		}

		/// <summary>
		/// Two Infos are equal when they have the same component type and field name.
		/// </summary>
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

	public delegate void FieldDelegate(FieldInfo field, UnityEngine.Object instance);

	public delegate void ICloudResult(bool results);

	public Action test;

	private Action _guiInitializationAction;

	private bool _shouldContinueEndlessGameplay;

	private bool _shouldTryAgainSpecialEvent;

	private bool _shouldLoadGlobalTopList;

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

	private bool isResolvingCloudDataConflict;

	public static bool loadingFromCloudDone;

	public static bool cloudLoadError;

	private GameObject rObject;

	private const string DEBUG_DECORATOR_FILENAME = "localization_decorate_strings.txt";

	private const string DEBUG_DECORATOR_REPLACE_STRING = "###";

	public bool LastLoadedLevelWasEndless;

	public string SkypeName;

	private const int BOOT_SCENE_LEVEL_ID = 0;

	private static Singleton _instance;

	private GameObject gpc;

	private GameObject go;

	public static bool FBlogin = false;

	/// <summary>
	/// Every static accessor goes through Instance, so touching any of them first builds the
	/// singleton and runs Init.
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

	public static int Has_HardIAP
	{
		get
		{
			// Returns 0 when the key has never been written.
			return PlayerPrefs.GetInt("HARD_IAP");
		}
	}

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

	public bool IsResolvingCloudDataConflict
	{
		get
		{
			return isResolvingCloudDataConflict;
		}
	}

	public static void ForEachField(FieldDelegate deleg)
	{
		// Visits every field of Singleton, static or not, then every field of every component on
		// its GameObject, which includes the managers added in Init. Static fields are passed
		// along with an instance as well.
		FieldInfo[] fields = typeof(Singleton).GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
		FieldInfo[] array = fields;
		FieldInfo[] array2 = array;
		foreach (FieldInfo obj in array2)
		{
			deleg(obj, Instance);
		}
		Component[] components = Instance.gameObject.GetComponents(typeof(Component));
		Component[] array3 = components;
		Component[] array4 = array3;
		foreach (Component instance in array4)
		{
			FieldInfo[] fields2 = instance.GetType().GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			FieldInfo[] array5 = fields2;
			FieldInfo[] array6 = array5;
			foreach (FieldInfo obj2 in array6)
			{
				deleg(obj2, instance);
			}
		}
	}

	public static void ContinueEndlessGameplay()
	{
		// The mission must be made active before its objective is created from
		// ActiveMission.Objective. The flag is cleared at the end so the continue happens once.
		MissionManager.EndLessManager.SetMissionAsActive(MissionManager.LastMissionEndlessType);
		ObjectiveManager.CreateObjectiveByName(MissionManager.ActiveMission.Objective);
		MissionManager.LoadActiveMission();
		ShouldContinueEndlessGameplay = false;
	}

	public static void StartSpecialEvent()
	{
		SpecialAnalyticsKontagent.LogStart();
		// The special mission has to exist before it can be set active.
		MissionManager.EndLessManager.CreateSpecialMission();
		MissionManager.EndLessManager.SetMissionAsActive(EndLessMissionType.Special);
		ObjectiveManager.CreateObjectiveByName(MissionManager.ActiveMission.Objective);
		MissionManager.LoadActiveMission();
		ShouldTryAgainSpecialEvent = false;
	}

	private void Init()
	{
		ExternalComponents.Init();
		DynamicConfig.Load();
		EndlessSpecial.Load();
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
		// The shop config loads before MissionManager is added, so on this first load the
		// MissionManager check in LoadShopConfig finds null and no special event discounts apply.
		// Later reloads do apply them.
		LoadShopConfig();
		_missionManager = base.gameObject.AddComponent<MissionManager>();
		_gameOptions.NotificationsEnable.Set(ANotificationManager.IsEnabled());
		Zenmetor.Plugins.AInAppPurchase.AInAppPurchase.Init(base.gameObject);
		IAPLoading.QueryStoreItems();
		_player.Init();
		DailyBonus.Init();
		_oneTimeOffers = OneTimeOffers.Create(base.transform);
		// This runs after LoadShopConfig, since it walks ShopConfig.rawGroups, and after
		// _player.Init().
		RequiredAfterShopConfigLoading();
		_globalSound = GlobalSound.Create();
		_globalSound.transform.parent = base.transform;
		_realTime = RealTime.Create();
		_realTime.transform.parent = base.transform;
		_challenges = ChallengeManager.Create();
		_challenges.transform.parent = base.transform;
		_challenges.Init();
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
		CheckForDebugDecorator();
		SetGameVolume();
	}

	private void CheckForDebugDecorator()
	{
		string path = Path.Combine(Application.persistentDataPath, "localization_decorate_strings.txt");
		// Only the file's presence counts; its content is never read. Untranslated lookups then
		// return null, and the decorator shows missing strings as "#^id^context^#" and found
		// strings as "###".
		bool flag = File.Exists(path);
		bool flag2 = flag;
		if (flag2)
		{
			Zenmetor.Localization.Strings.Manager.UntranslatedStringHandler = ((string context, string id) => null);
			Zenmetor.Localization.Strings.Manager.StringDecorator = ((string context, string id, string s) => (s == null) ? ("#^" + id + "^" + context + "^#") : "###");
		}
	}

	private void SetGameVolume()
	{
		// The handler is installed before the Android call so that the reply is caught. "1" sets
		// all three volumes to full and "0" mutes them. Any other value leaves them unchanged.
		AndroidReceiver.callbackHandler = delegate(string volume)
		{
			bool flag = volume == "1";
			bool flag2 = flag;
			if (flag2)
			{
				GameOptions.SoundVolume.Set(1f);
				GameOptions.GameMusicVolume.Set(1f);
				GameOptions.MenuMusicVolume.Set(1f);
			}
			else
			{
				bool flag3 = volume == "0";
				bool flag4 = flag3;
				if (flag4)
				{
					GameOptions.SoundVolume.Set(0f);
					GameOptions.GameMusicVolume.Set(0f);
					GameOptions.MenuMusicVolume.Set(0f);
				}
			}
		};
		CallAndroidUtil.CallAndroid("SetGameVolume");
	}

	public void LoadShopConfig()
	{
		// The base "Stores" config is loaded first. The "StoresOverride" entries are then applied
		// over it, and the result replaces _shopConfig.
		_shopConfig = LoadOverrideableConfig("Stores", global::ShopConfig.Load);
		ShopOverride other = LoadOverrideableConfig("StoresOverride", ShopOverride.Load);
		_shopConfig = _shopConfig.Override(other);
		bool flag = MissionManager != null && MissionManager.EndLessManager.SpecialEvent != null;
		bool flag2 = flag;
		if (flag2)
		{
			MissionManager.EndLessManager.SpecialEvent.ApplyDiscounts();
		}
		CalculateInventoryShopItemsNewRanges();
	}

	/// <summary>
	/// Marks each inventory item as "new" until the next distinct unlock level above its own. With
	/// unlock levels {1, 3, 5}, an item at 3 stays new until level 5, an item at 5 gets
	/// newUntilEnd, and an item at 1 keeps newUntilLevel 1.
	/// </summary>
	private void CalculateInventoryShopItemsNewRanges()
	{
		List<int> list = new List<int>();
		list.Clear();
		foreach (ShopConfigGroup rawGroup in ShopConfig.rawGroups)
		{
			bool flag = rawGroup.itemRefs == null;
			bool flag2 = flag;
			if (!flag2)
			{
				foreach (ShopConfigGroup.Reference rawItemRef in rawGroup.rawItemRefs)
				{
					InventoryShopItem inventoryShopItem = rawItemRef.item as InventoryShopItem;
					bool flag3 = inventoryShopItem != null && !list.Contains(inventoryShopItem.unlockLevel);
					if (flag3)
					{
						list.Add(inventoryShopItem.unlockLevel);
					}
				}
			}
		}
		// BinarySearch below needs the list sorted. The list holds each level once, so the index
		// found plus one is the next higher level.
		list.Sort();
		foreach (ShopConfigGroup rawGroup2 in ShopConfig.rawGroups)
		{
			bool flag4 = rawGroup2.itemRefs == null;
			bool flag5 = flag4;
			if (!flag5)
			{
				foreach (ShopConfigGroup.Reference rawItemRef2 in rawGroup2.rawItemRefs)
				{
					InventoryShopItem inventoryShopItem2 = rawItemRef2.item as InventoryShopItem;
					bool flag6 = inventoryShopItem2 != null;
					if (flag6)
					{
						// The flag is cleared on every pass, so a reload of the shop config
						// recomputes it rather than keeping an old value.
						inventoryShopItem2.newUntilEnd = false;
						// Items unlocking below level 2 are not ranged against the other levels.
						bool flag7 = 2 > inventoryShopItem2.unlockLevel;
						if (flag7)
						{
							inventoryShopItem2.newUntilLevel = inventoryShopItem2.unlockLevel;
						}
						else
						{
							int num = list.BinarySearch(inventoryShopItem2.unlockLevel);
							bool flag8 = num >= 0 && num < list.Count;
							if (flag8)
							{
								num++;
								bool flag9 = list.Count == num;
								if (flag9)
								{
									inventoryShopItem2.newUntilEnd = true;
								}
								else
								{
									inventoryShopItem2.newUntilLevel = list[num];
								}
							}
						}
					}
				}
			}
		}
	}

	public void RequiredAfterShopConfigLoading()
	{
		foreach (ShopConfigGroup rawGroup in ShopConfig.rawGroups)
		{
			bool flag = rawGroup.itemRefs == null;
			bool flag2 = flag;
			if (!flag2)
			{
				foreach (ShopConfigGroup.Reference rawItemRef in rawGroup.rawItemRefs)
				{
					// Only items explicitly hidden (visible == false) are changed. A null visible
					// is left as it is.
					bool flag3 = rawItemRef.visible.HasValue && !rawItemRef.visible.Value;
					bool flag4 = flag3;
					if (flag4)
					{
						InventoryShopItem inventoryShopItem = rawItemRef.item as InventoryShopItem;
						// A hidden item is shown again once it has been purchased, except weapon
						// upgrades.
						bool flag5 = inventoryShopItem != null && !(inventoryShopItem is WeaponUpgradeShopItem) && inventoryShopItem.IsPurchaised();
						bool flag6 = flag5;
						if (flag6)
						{
							rawItemRef.visible = true;
						}
					}
				}
			}
		}
		GUIUtils.OnShopConfigLoaded();
	}

	private T LoadOverrideableConfig<T>(string filename, Func<Stream, T> loadDelegate)
	{
		byte[] array = null;
		try
		{
			array = StorageManager.ReadFromLocation(Utils.GetConfigsCachePath(filename));
		}
		catch (Exception)
		{
			TextAsset textAsset = Utils.LoadXMLConfigFromAssetBundleAsTextAsset(filename);
			array = textAsset.bytes;
		}
		MemoryStream memoryStream = new MemoryStream(array);
		// The stream is closed right after this call, so loadDelegate has to read everything it
		// needs before returning.
		T result = loadDelegate(memoryStream);
		memoryStream.Close();
		array = null;
		return result;
	}

	public static bool Created
	{
		get;
		private set;
	}

	public static Singleton Instance
	{
		get
		{
			bool created = Created;
			bool flag = created;
			Singleton result;
			if (flag)
			{
				result = _instance;
			}
			else
			{
				// The object name "Singleton" is also the target name that the native alerts send
				// their replies to, through base.name, so renaming it breaks the ResetGame and
				// Resolver callbacks.
				GameObject gameObject = new GameObject("Singleton");
				// Created is set and _instance assigned before Init runs, because Init reaches the
				// static accessors (ShopConfig, MissionManager, IAPLoading and others); they must
				// return this instance instead of building a second Singleton recursively.
				Created = true;
				UnityEngine.Object.DontDestroyOnLoad(gameObject);
				_instance = gameObject.AddComponent<Singleton>();
				_instance.Init();
				result = _instance;
			}
			return result;
		}
	}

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

	private System.Collections.IEnumerator ProcessGarbageCollection(Action onGCCompleted)
	{
		// Unused assets are unloaded and awaited first. Managed collection and finalizers follow,
		// then the optional callback.
		AsyncOperation async = Resources.UnloadUnusedAssets();
		yield return async;
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		bool flag = onGCCompleted != null;
		if (flag)
		{
			onGCCompleted();
		}
	}

	private void OnShowExitPromtNo()
	{
		World.IsPaused = false;
	}

	private void Update()
	{
		bool keyUp = Input.GetKeyUp(KeyCode.Escape);
		bool flag = keyUp;
		if (flag)
		{
			PopupWindow popupWindow = (PopupWindow)UnityEngine.Object.FindObjectOfType(typeof(PopupWindow));
			SafehouseScreen safehouseScreen = (SafehouseScreen)UnityEngine.Object.FindObjectOfType(typeof(SafehouseScreen));
			UnityEngine.Object[] array = UnityEngine.Object.FindObjectsOfType(typeof(UIButton));
			HUD_Controls hUD_Controls = (HUD_Controls)UnityEngine.Object.FindObjectOfType(typeof(HUD_Controls));
			MissionResult missionResult = (MissionResult)UnityEngine.Object.FindObjectOfType(typeof(MissionResult));
			RateMePopupWindow rateMePopupWindow = (RateMePopupWindow)UnityEngine.Object.FindObjectOfType(typeof(RateMePopupWindow));
			Loading loading = (Loading)UnityEngine.Object.FindObjectOfType(typeof(Loading));
			EndlessResultsPopup endlessResultsPopup = (EndlessResultsPopup)UnityEngine.Object.FindObjectOfType(typeof(EndlessResultsPopup));
			// With no popup open, the back key exits during the tutorial. In gameplay it opens
			// Settings, or dies if the revive prompt is up. Otherwise it presses the first
			// BackButton found, and exits from the safehouse if no BackButton is found.
			bool flag2 = popupWindow == null;
			bool flag3 = flag2;
			if (flag3)
			{
				bool inProgress = Tutorial.InProgress;
				bool flag4 = inProgress;
				if (flag4)
				{
					CallAndroidUtil.CallAndroid("ExitGame");
					return;
				}
				bool flag5 = !Tutorial.InProgress && loading == null && hUD_Controls != null;
				if (flag5)
				{
					bool flag6 = !hUD_Controls.Revive.IsActive;
					bool flag7 = flag6;
					if (flag7)
					{
						World.IsPaused = true;
						World.PlayerController.PauseSounds();
						GameObject gameObject = Utils.LoadAndInstantiateFromAssetBundles("Assets/GUI/Prefabs/Options/Settings.prefab");
						gameObject.GetComponent<Options>().Init();
					}
					else
					{
						bool isEndlessSpecial = MissionManager.ActiveMission.IsEndlessSpecial;
						bool flag8 = isEndlessSpecial;
						if (flag8)
						{
							rObject = GameObject.Find("SpecialEvent");
						}
						else
						{
							rObject = GameObject.Find("Regular");
						}
						UIButton uIButton = Utils.FindComponent<UIButton>(rObject, "DieButton");
						bool flag9 = uIButton != null;
						if (flag9)
						{
							hUD_Controls.Revive.DieImpl();
						}
					}
				}
				// The HUD branch above does not return, so a BackButton found here is also pressed
				// on the same key-up.
				bool flag10 = false;
				bool flag11 = array != null;
				bool flag12 = flag11;
				if (flag12)
				{
					UnityEngine.Object[] array2 = array;
					UnityEngine.Object[] array3 = array2;
					UnityEngine.Object[] array4 = array3;
					foreach (UnityEngine.Object @object in array4)
					{
						UIButton uIButton2 = (UIButton)@object;
						bool flag13 = uIButton2.name.Equals("BackButton");
						if (flag13)
						{
							CommonGUI._screensManager.GoBack();
							flag10 = true;
							break;
						}
					}
				}
				bool flag14 = !flag10 && safehouseScreen != null;
				if (flag14)
				{
					CallAndroidUtil.CallAndroid("ExitGame");
				}
			}
			else
			{
				bool flag15 = popupWindow != null;
				if (flag15)
				{
					PopupWindow[] array5 = UnityEngine.Object.FindObjectsOfType(typeof(PopupWindow)) as PopupWindow[];
					PopupWindow[] array6 = array5;
					PopupWindow[] array7 = array6;
					// The popup with the lowest z is treated as the topmost one and is the one
					// closed.
					foreach (PopupWindow popupWindow2 in array7)
					{
						bool flag16 = popupWindow.transform.position.z > popupWindow2.transform.position.z;
						if (flag16)
						{
							popupWindow = popupWindow2;
						}
					}
					// Mission results are confirmed through their own handler, but only when no
					// rate-me popup is open over them.
					bool flag17 = missionResult != null && rateMePopupWindow == null;
					bool flag18 = flag17;
					if (flag18)
					{
						missionResult.OnOKButtonPressed();
						popupWindow.Close();
					}
					else if (endlessResultsPopup != null)
					{
						bool isWin = endlessResultsPopup.isWin;
						bool flag19 = isWin;
						if (flag19)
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

	private void OnApplicationPause(bool pause)
	{
		// OnPause receives both pause and resume.
		bool flag = null != _oneTimeOffers;
		bool flag2 = flag;
		if (flag2)
		{
			_oneTimeOffers.OnPause(pause);
		}
		// Pausing flushes cached storage and ends the analytics sessions. Resuming restarts them
		// and extends Facebook access.
		bool flag3 = pause;
		bool flag4 = flag3;
		if (flag4)
		{
			StorageManagerCached.Flush();
			AStats.Flurry.EndSession();
			KontagentHelper.EndSession();
			bool flag5 = AJavaTools.Properties.IsBuildAmazon();
			bool flag6 = flag5;
			if (flag6)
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

	public static void OnGameplayEnd()
	{
		ObjectiveManager.OnGameplayEnd();
		Player.OnGameplayEnd();
	}

	public void MainReset()
	{
		Analytics.LogGameRestart();
		// Loading level 0 triggers OnLevelWasLoaded, which tears this singleton down.
		Application.LoadLevel(0);
	}

	public void OnApplicationQuit()
	{
		// Storage is flushed first on quit, before handlers are removed and sessions end.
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
		bool flag = AJavaTools.Properties.IsBuildAmazon();
		bool flag2 = flag;
		if (flag2)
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
		bool flag = level == 0 && Created;
		bool flag2 = flag;
		if (flag2)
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
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
		}
	}

	private void onFacebookLoginComplete(object sender, Zenmetor.Plugins.ASocial.FacebookEventArgs args)
	{
		bool flag = args.GetStatus() == Zenmetor.Plugins.ASocial.FacebookEventArgs.FaceBookLoginStatus.CONNECTED;
		bool flag2 = flag;
		if (flag2)
		{
			Debug.Log("Facebook login success!!!");
			bool fBlogin = FBlogin;
			bool flag3 = fBlogin;
			// A post is made only when FBlogin is set, so a plain login posts nothing.
			if (flag3)
			{
				// The array is flattened key/value pairs: 12 entries make 6 fields.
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
			bool flag4 = args.GetStatus() == Zenmetor.Plugins.ASocial.FacebookEventArgs.FaceBookLoginStatus.CANCELLED;
			bool flag5 = flag4;
			if (flag5)
			{
				Debug.Log("Facebook login cancelled!!!");
			}
			else
			{
				bool flag6 = args.GetStatus() == Zenmetor.Plugins.ASocial.FacebookEventArgs.FaceBookLoginStatus.FAILED;
				bool flag7 = flag6;
				if (flag7)
				{
					Debug.Log("Facebook login failed!!!");
				}
			}
		}
	}

	private void HandleVideoAdsAward(object sender, Zenmetor.Plugins.AAds.VideoAdsAwardEventArgs e)
	{
		// Each reward is credited separately. The item name depends on the network, and a null or
		// unknown network keeps CREDIT_IN_GAME_AWARD.
		foreach (Zenmetor.Plugins.AAds.VideoAdsReward reward in e.Rewards)
		{
			string format = string.Format("Video ad: network='{0}', currency='{1}'", reward.Network, reward.Currency);
			string itemName = "CREDIT_IN_GAME_AWARD";
			string network = reward.Network;
			string text = network;
			if (text != null)
			{
				if (!(text == "adcolony"))
				{
					if (text == "flurry")
					{
						itemName = "CREDIT_FLURRY_AWARD";
					}
				}
				else
				{
					itemName = "CREDIT_AD_COLONY_AWARD";
				}
			}
			Player.AddHardCurrency(reward.Amount, Player.CurrencySource.VideoAds, itemName, format, null);
		}
		// A single popup shows e.Amount for the whole event, however many rewards it carried.
		PopupWindow popupWindow = PopupsManager.CreateOKPopupWindow(Zenmetor.Localization.Strings.GetString("Congratulations"), string.Format(Zenmetor.Localization.Strings.GetStringFormat("You received {0} Credits for watching video", e.Amount), new object[0]), null, false);
		popupWindow.RemoveCloseButton();
		popupWindow.RemoveCurrency();
	}

	public System.Collections.IEnumerator LoadFromICloud(float timeout, ICloudResult icr)
	{
		Zenmetor.Plugins.ASocial.PlayGameServices.LoadFromCloud();
		float timer = timeout;
		// The timer is reset to the full timeout while a conflict dialog is open, so time spent on
		// the conflict dialog does not count. Otherwise the loop always waits the whole timeout
		// (for example 10 s from Resolver) before reading the save; it does not leave early when
		// data arrives.
		while (timer >= 0f)
		{
			bool flag = IsResolvingCloudDataConflict;
			bool flag2 = flag;
			if (flag2)
			{
				timer = timeout;
			}
			else
			{
				timer -= Time.deltaTime;
			}
			yield return null;
		}
		byte[] data = Zenmetor.Plugins.ASocial.PlayGameServices.GetcloudSave();
		bool flag3 = data != null;
		bool flag4 = flag3;
		if (flag4)
		{
			// The cloud bytes overwrite the local "save" file, cached storage is reloaded from it,
			// and MainReset restarts from the boot scene so every manager is rebuilt from the new
			// data.
			StorageManager.WriteToLocation(Path.Combine(AJavaTools.GameInfo.GetFilesPath(), "save"), Path.Combine(AJavaTools.GameInfo.GetFilesPath(), "save"), data);
			Debug.Log("<<Data>>::" + StorageManagerCached.GetHexStringFrom(data));
			StorageManagerCached.Reload();
			MainReset();
			Debug.Log("success to open cloud file");
			bool flag5 = icr != null;
			if (flag5)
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

	public void LoadCloudResult(bool rr)
	{
		bool flag = rr;
		bool flag2 = flag;
		if (flag2)
		{
			// The alert replies by name to "ResetGame" on this object, so that method must keep
			// its name.
			AJavaTools.UI.ShowAlert(base.name, "ResetGame", Zenmetor.Localization.Strings.GetString("ATTENTION"), Zenmetor.Localization.Strings.GetString("CLOUD_SAVE_FILE_LOADED"), Zenmetor.Localization.Strings.GetString("OK"), string.Empty, string.Empty);
		}
		else
		{
			// On failure both flags are set, so code waiting on loadingFromCloudDone stops waiting
			// and can read cloudLoadError.
			cloudLoadError = true;
			loadingFromCloudDone = true;
		}
	}

	public void LoadICloudResult(bool rr)
	{
		string title = string.Empty;
		string text = string.Empty;
		Action action = null;
		bool flag = rr;
		bool flag2 = flag;
		if (flag2)
		{
			title = Zenmetor.Localization.Strings.GetString("iCloudLoadSuccess(title)");
			text = Zenmetor.Localization.Strings.GetString("iCloudLoadSuccess(text)");
			// On success, confirming the popup runs ResetGame, which sets loadingFromCloudDone.
			action = ResetGame;
		}
		else
		{
			cloudLoadError = true;
			loadingFromCloudDone = true;
			title = Zenmetor.Localization.Strings.GetString("iCloudLoadFailed(title)");
			text = Zenmetor.Localization.Strings.GetString("iCloudLoadFailed(text)");
		}
		// Only the first popup found is closed before the result popup is shown.
		PopupWindow popupWindow = (PopupWindow)UnityEngine.Object.FindObjectOfType(typeof(PopupWindow));
		bool flag3 = popupWindow != null;
		if (flag3)
		{
			popupWindow.Close();
		}
		PopupWindow popupWindow2 = PopupsManager.CreateOKPopupWindow(title, text, action, true);
		popupWindow2.RemoveCloseButton();
	}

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

	private void onCloudConflictHandler(object sender, EventArgs args)
	{
		// On first launch the conflict is resolved with true and loaded without asking the player.
		// Otherwise the flag is set so that a running LoadFromICloud keeps waiting.
		bool flag = AJavaTools.Util.IsFirstLaunch();
		bool flag2 = flag;
		if (flag2)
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
			// A missing local or server save is shown as size 0. The alert replies by name to
			// Resolver on this object.
			AJavaTools.UI.ShowAlert(base.name, "Resolver", "Cloud Data and Local Data Conflicted!", string.Concat(Zenmetor.Localization.Strings.GetString("LOCAL_DATA_SIZE"), "=", (cloudSave != null) ? cloudSave.Length.ToString() : "0", Zenmetor.Localization.Strings.GetString("BYTES"), "\n", Zenmetor.Localization.Strings.GetString("DATA_SIZE"), "=", (cloudSaveServerData != null) ? cloudSaveServerData.Length.ToString() : "0", Zenmetor.Localization.Strings.GetString("BYTES"), "\n", Zenmetor.Localization.Strings.GetString("RESOLVE_USING"), "\n"), "ServerData", "LocalData", string.Empty);
		}
	}

	private void Resolver(string info)
	{
		// The reply comes from the native alert as a string. "-1" resolves with true and loads
		// from the cloud, and "-2" resolves with false. Any other number leaves
		// isResolvingCloudDataConflict set, which keeps LoadFromICloud's timer from running down.
		int num = Convert.ToInt32(info);
		int num2 = num;
		int num3 = num2;
		if (num3 != -1)
		{
			if (num3 == -2)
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

	private void ResetGame()
	{
		loadingFromCloudDone = true;
	}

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

	public static List<Zenmetor.Plugins.ASocial.PlayGameServices.RetrievedTopLeaderboard> as_leaderboards;

	public static List<Zenmetor.Plugins.ASocial.PlayGameServices.RetrievedTopLeaderboard> ss_leaderboards;

	public static List<Zenmetor.Plugins.ASocial.PlayGameServices.RetrievedTopLeaderboard> cs_leaderboards;

	private void onLeaderboardScoresRetrieval(object sender, Zenmetor.Plugins.ASocial.RetrievedTopScoresLeaderboardArgs args)
	{
		Debug.Log("onLeaderboardScoresRetrieval");
		bool flag = args.mLeaderboardID == "CONTRACTKILLER2_BOARD_ASSAULT_SCORE";
		bool flag2 = flag;
		if (flag2)
		{
			// Each board ID replaces its own list. Results for other IDs are dropped.
			as_leaderboards = args.mLeaderboards;
		}
		else
		{
			bool flag3 = args.mLeaderboardID == "CONTRACTKILLER2_BOARD_SNIPER_SCORE";
			bool flag4 = flag3;
			if (flag4)
			{
				ss_leaderboards = args.mLeaderboards;
			}
			else
			{
				bool flag5 = args.mLeaderboardID == "CONTRACTKILLER2_BOARD_COMBINED_SCORE";
				bool flag6 = flag5;
				if (flag6)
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

	private void SetGPlusButtonState()
	{
		bool flag = Zenmetor.Plugins.ASocial.PlayGameServices.IsPlayServicesSupportedOnDevice();
		bool flag2 = flag;
		if (flag2)
		{
			bool flag3 = go == null;
			bool flag4 = flag3;
			if (flag4)
			{
				go = GameObject.Find("GPButton(Clone)");
			}
			bool flag5 = gpc == null;
			bool flag6 = flag5;
			if (flag6)
			{
				gpc = GameObject.Find("GPlusController(Clone)");
			}
			// The buttons are moved only when both objects have been found. Found objects are
			// cached and looked up again only while null.
			bool flag7 = go != null && gpc != null;
			bool flag8 = flag7;
			if (flag8)
			{
				SafehouseScreen safehouseScreen = (SafehouseScreen)UnityEngine.Object.FindObjectOfType(typeof(SafehouseScreen));
				UIButton component = Utils.FindComponent<UIButton>(safehouseScreen.gameObject, "LeaderboardsButton");
				UIButton component2 = Utils.FindComponent<UIButton>(safehouseScreen.gameObject, "MoreGamesButton");
				bool isSignedIn = Zenmetor.Plugins.ASocial.PlayGameServices.IsSignedIn;
				bool flag9 = isSignedIn;
				// Exactly one of the button and the controller is active. FillMembers runs after
				// activation.
				if (flag9)
				{
					go.SetActiveRecursively(false);
					gpc.SetActiveRecursively(true);
					gpc.GetComponent<CompositeButton>().FillMembers();
				}
				else
				{
					gpc.SetActiveRecursively(false);
					go.SetActiveRecursively(true);
					go.GetComponent<CompositeButton>().FillMembers();
				}
				// The visible control is placed beside MoreGamesButton when Facebook is logged
				// out, and beside LeaderboardsButton when it is logged in.
				bool flag10 = !FacebookManager.IsLoggedIn();
				bool flag11 = flag10;
				if (flag11)
				{
					bool isSignedIn2 = Zenmetor.Plugins.ASocial.PlayGameServices.IsSignedIn;
					bool flag12 = isSignedIn2;
					if (flag12)
					{
						gpc.transform.parent = component2.transform.parent;
						gpc.transform.localPosition = component2.transform.localPosition + new Vector3(34f, 30f, 0f);
					}
					else
					{
						go.transform.parent = component2.transform.parent;
						go.transform.localPosition = component2.transform.localPosition + new Vector3(34f, 30f, 0f);
					}
				}
				else
				{
					bool isSignedIn3 = Zenmetor.Plugins.ASocial.PlayGameServices.IsSignedIn;
					bool flag13 = isSignedIn3;
					if (flag13)
					{
						gpc.transform.parent = component.transform.parent;
						gpc.transform.localPosition = component.transform.localPosition + new Vector3(28f, 30f, 0f);
					}
					else
					{
						go.transform.parent = component.transform.parent;
						go.transform.localPosition = component.transform.localPosition + new Vector3(28f, 30f, 0f);
					}
				}
			}
		}
	}
}
