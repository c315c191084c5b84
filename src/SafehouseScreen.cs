/*
 * Main hub screen. Awake caches labels, the rank-icon material, the player camera and both endless
 * buttons, and moves the Background child under the scene's BackgroundCamera. Start wires buttons
 * to screen switches and handlers, hides or repositions the social buttons depending on Play Games
 * service support and sign-in state, and loads the shop config. OnShow refreshes stats, badges and
 * the sale badge and picks the first showable special endless event, swapping the endless buttons
 * to match. Update counts that event down and swaps the buttons back when it ends. The static
 * helpers find this screen through ScreensManager.
 */
using System;
using System.Collections;
using UnityEngine;
using AJavaTools;
using Zenmetor.Localization;
using Zenmetor.Plugins.ASocial;

public class SafehouseScreen : ScreenBase 
{
    private const string EXIT_GAME_PREFAB_PATH = "Assets/GUI/Prefabs/Android/ExitGamePrompt.prefab";

    private SpriteText _rankLabel;
    private SpriteText _earnings;
    private SpriteText _favoriteWeaponName;
    /// <summary>
    /// Path of the texture currently on the rank icon. UpdateRankIcon compares with it to skip
    /// reloading an unchanged texture.
    /// </summary>
    private string _rankIconPath = string.Empty;
    private Material _rankIconMaterial;
    private GameObject _background;
    private Camera _safeHousePlayerCamera;
    /// <summary>
    /// _isItemOnSale is set by SetupSaleBadge. _wasSaleHitted limits AdjustStoreScreen's jump to
    /// the sale to once per screen instance.
    /// </summary>
    private bool _isItemOnSale;
    private bool _wasSaleHitted;
    private FacebookLoginButton _facebookLoginButton;
    private UIButton _endlessButton;
    private UIButton _endlessSpecialButton;
    private LocalizationComponent _specialEventTimer;
    /// <summary>
    /// Current exit prompt instance, or null after it is closed.
    /// </summary>
    private GameObject exitObj;
    
    public override string Name { get { return Strings.GetString("SAFEHOUSE"); } }    

    void Awake()
    {
        Zenmetor.Plugins.AInAppPurchase.AInAppPurchase.QueryOwnedItems();

        _rankLabel = Utils.FindComponent<SpriteText>(transform, "RankNameLabel");
        _earnings = Utils.FindComponent<SpriteText>(transform, "Cash");
        _favoriteWeaponName = Utils.FindComponent<SpriteText>(transform, "FavoriteWeaponName");
        MeshRenderer rankIcon = Utils.FindComponent<MeshRenderer>(transform, "RankIcon");
        // Renderer.material returns this renderer's own material instance, so setting its texture
        // later changes only this icon.
        _rankIconMaterial = rankIcon.material;

        Transform backgroundTransform = transform.FindChild("Background");
        Transform backGroundCamera = GameObject.Find("BackgroundCamera").transform;
        // Once reparented, the background is no longer part of this screen's hierarchy. OnShow and
        // OnHide toggle it explicitly, and OnDestroy destroys it. Its position is copied from the
        // camera's TiledBG child.
        backgroundTransform.parent = backGroundCamera;
        backgroundTransform.localPosition = backGroundCamera.FindChild("TiledBG").localPosition;        
        _background = backgroundTransform.gameObject;

        _safeHousePlayerCamera = Utils.FindComponent<Camera>(transform, "SafeHousePlayerCamera");

        if(!Singleton.Quality.GUIEffects)
        {
            var glowSprite = Utils.FindComponent<PackedSprite>(backgroundTransform, "Glow");
            Destroy(glowSprite.gameObject);
        }

        _endlessButton = Utils.FindComponent<UIButton>(transform, "EndlessButton");
        _endlessSpecialButton = Utils.FindComponent<UIButton>(transform, "EndlessSpecialButton");
        // The special endless button blinks from the moment the screen wakes; OnShow decides which
        // endless button is visible.
        _endlessSpecialButton.GetComponent<CompositeButton>().Blink(true);
    }

    void Start()
    {
        GUIUtils.HookScreenSwitchButton<MissionsScreen>(transform);
        GUIUtils.HookButton(_endlessButton, OnEndlessTapped);
        GUIUtils.HookScreenSwitchButton<ChallengesScreen>(transform);

        GUIUtils.HookScreenSwitchButton<WeaponKitScreen>(transform);

        // AdjustStoreScreen is passed along with the switch and receives the store screen.
        GUIUtils.HookScreenSwitchButton<StoreScreen>(transform, AdjustStoreScreen);
        GUIUtils.HookButton(_endlessSpecialButton, OnEndlessSpecialTapped);

        UIButton leadeboardsButton = Utils.FindComponent<UIButton>(gameObject, "LeaderboardsButton");
        GUIUtils.HookButton(leadeboardsButton, SocialHelper.ShowLeaderboards);

        UIButton achievementsButton = Utils.FindComponent<UIButton>(gameObject, "AchievementsButton");
        GUIUtils.HookButton(achievementsButton, SocialHelper.ShowAchievements);

        UIButton iCloudButton = Utils.FindComponent<UIButton>(gameObject, "ICloudButton");
        GUIUtils.HookButton(iCloudButton, OnICloudIconTapped);

        UIButton zenmetorChatButton = Utils.FindComponent<UIButton>(gameObject, "ZenmetorChatButton");
        GUIUtils.HookButton(zenmetorChatButton, OnZenmetorChatIconTapped);

        UIButton moreGamesButton = Utils.FindComponent<UIButton>(gameObject, "MoreGamesButton");
        // The more-games and share buttons are hidden unconditionally.
        moreGamesButton.gameObject.SetActiveRecursively(false);

        UIButton shareButton = Utils.FindComponent<UIButton>(gameObject, "ShareButton");
        shareButton.gameObject.SetActiveRecursively(false);
        
        UIButton _fbLoginButton = Utils.FindComponent<UIButton>(gameObject, "FacebookButton");
        _facebookLoginButton = Utils.FindComponent<FacebookLoginButton>(gameObject, "FacebookButton");
        UIButton _fbChatButton = Utils.FindComponent<UIButton>(gameObject, "FacebookChatButton");

        // Each button hidden in this method is also scaled to zero.
        if (_fbLoginButton != null)
        {
            _fbLoginButton.gameObject.SetActiveRecursively(false);
            _fbLoginButton.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        }
        
        if (_fbChatButton != null)
        {
            _fbChatButton.gameObject.SetActiveRecursively(false);
            _fbChatButton.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);
        }


        // Without Play Games services, the leaderboards, achievements and cloud buttons are
        // hidden. The achievements lookup goes through the leaderboards transform's parent, so it
        // needs LeaderboardsButton to exist.
        if(!PlayGameServices.IsPlayServicesSupportedOnDevice())
        {
            var leaderboardsPosition = Utils.FindTransform(transform, "LeaderboardsButton");
            if (leaderboardsPosition != null)
            {
                leaderboardsPosition.gameObject.SetActiveRecursively(false);
                leaderboardsPosition.localScale = new Vector3(0.0f, 0.0f, 0.0f);
            }

            var achPosition =
                Utils.FindTransform(transform, "LeaderboardsButton").parent.FindChild("AchievementsButton");

            if (achPosition != null)
            {
                achPosition.gameObject.SetActiveRecursively(false);                
                achPosition.localScale = new Vector3(0.0f, 0.0f, 0.0f);                
            }
            var iCloudposition = Utils.FindTransform(transform, "ICloudButton");

            if (iCloudposition != null)
            {
                iCloudposition.gameObject.SetActiveRecursively(false);
                iCloudposition.localScale = new Vector3(0.0f, 0.0f, 0.0f);
            }

        }

        if (PlayGameServices.IsPlayServicesSupportedOnDevice())
        {
            // For this build, the more-games slot is freed: the chat button moves to the cloud
            // button's position, and the cloud button moves to the more-games position, or to the
            // origin if that button is absent.
            if (Properties.IsBuildTStore())
            {
                var position = Utils.FindTransform(transform, "MoreGamesButton");

                var moreGamesLocalPosition = new Vector3(0.0f, 0.0f, 0.0f);
                if (position != null)
                {
                    position.gameObject.SetActiveRecursively(false);
                    position.localScale = new Vector3(0.0f, 0.0f, 0.0f);
                    moreGamesLocalPosition = position.localPosition;
                }

                zenmetorChatButton.transform.localPosition = iCloudButton.transform.localPosition;
                iCloudButton.transform.localPosition = moreGamesLocalPosition;

            }
            // Both prefabs are instantiated whenever the services are supported. Only when the
            // login check passes is one of them placed beside leaderboards at offset (28, 30): the
            // controller if signed in, otherwise the sign-in button.
            var googlePlayButtonUi = Utils.LoadAndInstantiateFromAssetBundles("Assets/GUI/Prefabs/Android/GPButton.prefab");
            var googlePlusController = Utils.LoadAndInstantiateFromAssetBundles("Assets/GUI/Prefabs/Android/GPlusController.prefab");
            if (FacebookManager.IsLoggedIn())
            {
                if (PlayGameServices.IsSignedIn)
                {
                    googlePlusController.transform.parent = leadeboardsButton.transform.parent;
                    googlePlusController.transform.localPosition =
                        leadeboardsButton.transform.localPosition + new Vector3(28.0f, 30.0f, 0.0f);
                }
                else
                {
                    googlePlayButtonUi.transform.parent = leadeboardsButton.transform.parent;
                    googlePlayButtonUi.transform.localPosition =
                        leadeboardsButton.transform.localPosition + new Vector3(28.0f, 30.0f, 0.0f);
                }
            }
        }
        // These shifts run on every path: more-games moves 55 units left and chat 75 units left.
        // The chat button is then hidden anyway.
        var moreGamesPosition = Utils.FindTransform(transform, "MoreGamesButton");
        if (moreGamesPosition != null)
        {
            moreGamesPosition.localPosition = moreGamesPosition.localPosition + new Vector3(-55f, 0f, 0f);
        }
        var chatButtonPosition = Utils.FindTransform(transform, "ZenmetorChatButton");
        if (chatButtonPosition != null)
        {
            chatButtonPosition.localPosition = chatButtonPosition.localPosition + new Vector3(-75f,0f,0f);
        }
        if (chatButtonPosition != null)
        {
            chatButtonPosition.gameObject.SetActiveRecursively(false);
            chatButtonPosition.localScale = Vector3.zero;
        }
        Singleton.MissionManager.MakeConsistent();

        Singleton.Instance.LoadShopConfig();
        // Passing true makes SetupSaleBadge search for sale items with FindItemsOnSale; OnShow
        // passes false and only queries IsItemsOnSale.
        SetupSaleBadge(true);
    }	
	
	void Update()
    {
        if (Singleton.MissionManager.EndLessManager.SpecialEvent != null)
        {
            var endTime = Singleton.MissionManager.EndLessManager.SpecialEvent.Timing.End - Utils.GetCurrentUTCDateTime();
            if (endTime >= TimeSpan.Zero)
            {
                // Whole days are folded into the hour count. For example, 1 day, 3 h, 5 min and 9
                // s displays as "27:05:09".
                int hours = 24 * endTime.Days + endTime.Hours;

                if (_specialEventTimer != null)
                {
                    _specialEventTimer.SetStringFormat(_specialEventTimer.Id, 
                        string.Format("{0:00}:{1:00}:{2:00}", hours, endTime.Minutes, endTime.Seconds));
                }
            }
            else
            {
                // On expiry, the event and timer are cleared and the buttons swapped back. Later
                // frames skip this block because the event is now null.
                _specialEventTimer = null;
                Singleton.MissionManager.EndLessManager.SpecialEvent = null;
                GUIUtils.MakeVisible(_endlessButton);
                GUIUtils.MakeInvisible(_endlessSpecialButton);
            }
        }
    }

    void OnDestroy()
    {
        if(_background != null)
        {
            Destroy(_background);
            _background = null;
        }
    }

    protected override void OnShow()
    {        
        _background.SetActiveRecursively(true);        
        _safeHousePlayerCamera.enabled = true;
        _rankLabel.Text = Singleton.FrequentKillerClub.GetCurrentRankName();
        _earnings.Text = Utils.SplitWithCommas(Singleton.Stats.LifetimeEarnings);

        // Configs are applied only when GUIManager reports it is ready.
        if(GUIManager.Instance.ReadyToApplyConfigs)
        {
            GUIManager.Instance.ApplyConfigs();
        }

        // Needs the favourite weapon id to resolve to a weapon; its NameId is read directly.
        var weapon = Singleton.WeaponManager.GetWeaponById(Singleton.Stats.GetFavoriteWeaponId());
        _favoriteWeaponName.Text = Strings.GetString(weapon.NameId);
        UpdateRankIcon();

        DailyBonusManager.CheckNewDayForInformationScreen();
        ResetNewIcons();

        // True only when the stored seen-on-unlock flag is false and modes are not marked
        // unlocked. The seen flag defaults to true, so an unset value means not locked.
        bool isEndlessLocked = !StorageHelper.ReadBool("Endless.HasSeenEndlessOnUnlockLevel", true) &&
            !StorageHelper.ReadBool("Endless.WasModesUnlocked", false);

        CompositeButton endlessButton = Utils.FindComponent<CompositeButton>(transform, "EndlessButton");
        var unlockedBadge = Utils.FindObject(endlessButton.gameObject, "UnlockedBadge");

        endlessButton.Blink(isEndlessLocked);
        // The endless button blinks and shows its badge only while the flag is true.
        unlockedBadge.SetActiveRecursively(isEndlessLocked);        

        SetupSaleBadge(false);

        // Kept so the event chosen below can be compared with the previous one.
        var prevEvent = Singleton.MissionManager.EndLessManager.SpecialEvent;

        // Check if special event available right now
        Singleton.MissionManager.EndLessManager.SpecialEvent = null;
        Debug.LogError("[SafeHouseScreen] [awne] " + EndlessSpecial.Events.Count);
        // The first event whose CanShow is true wins, and its rewards are reset on every show.
        for (int i = 0; i < EndlessSpecial.Events.Count; i++)
        {
            var endlessSpecialEvent = EndlessSpecial.Events.GetItem(i);
            if (endlessSpecialEvent.CanShow())
            {
                Singleton.MissionManager.EndLessManager.SpecialEvent = endlessSpecialEvent;
                Singleton.MissionManager.EndLessManager.SpecialEvent.ResetRewards();
                break;
            }
        }

        if (Singleton.MissionManager.EndLessManager.SpecialEvent == null)
        {
            Debug.LogError("[SafeHouseScreen] [awne]");
            GUIUtils.MakeInvisible(_endlessSpecialButton);
            GUIUtils.MakeVisible(_endlessButton);
            // With no active event, the cached best score for special events is zeroed.
            StorageManagerCached.WriteCached("EndlessSpecialEvent_BestScore", 0);           
        }
        else
        {
            GUIUtils.MakeInvisible(_endlessButton);
            GUIUtils.MakeVisible(_endlessSpecialButton);

            // Restores obtained flags from storage after ResetRewards, so rewards already
            // collected stay marked.
            foreach (var reward in Singleton.MissionManager.EndLessManager.SpecialEvent.StepsRewards)
            {
                if (StorageHelper.ReadBool("EndlessSpecialEvent_IsRewardObtained_" + reward.Id, false))
                {
                    reward.Obtained = true;
                }
            }

            // The timer label is found only while an event is active; Update writes the countdown
            // into it.
            _specialEventTimer = Utils.FindComponent<LocalizationComponent>(_endlessSpecialButton.transform, "Timer");
        }

        // Reference comparison. The shop config reloads only when the chosen event changed,
        // including to or from none.
        if (Singleton.MissionManager.EndLessManager.SpecialEvent != prevEvent)
        {
            Singleton.Instance.LoadShopConfig();
        }
    }

    protected override void OnHide()
    {
        _background.SetActiveRecursively(false);        
        _safeHousePlayerCamera.enabled = false;
    }

    private void SetupSaleBadge(bool isFirstTime)
    {
       Transform saleTransform = Utils.FindTransform(transform, "Sale");
       // The whole Sale tree is switched off first, so the badge and text are visible only when
       // items are on sale.
       saleTransform.gameObject.SetActiveRecursively(false);

       _isItemOnSale = isFirstTime ? GUIUtils.FindItemsOnSale() : GUIUtils.IsItemsOnSale();
       if (_isItemOnSale)
       {
           /* Enable the text */
           saleTransform.FindChild("Text").gameObject.active = true;

           /* Apply the appropriate sale badge texture */
           saleTransform.FindChild("Badges/"+ DynamicConfig.StoreSaleBadgeColor).gameObject.active = true;
       }
    }

    private void AdjustStoreScreen(ScreenBase storeScreen)
    {
        // On the first store visit while items are on sale, the store scrolls to the best sale
        // item if there is one, or else to the currency group. Later visits leave the store as it
        // is.
        if (_isItemOnSale && !_wasSaleHitted)
        {
            var store = storeScreen as StoreScreen;

            if(GUIUtils.BestItemOnSale != null)
            {
                store.ScrollToItem(GUIUtils.BestItemOnSale);                
            }
            else
            {
                store.SelectCurrencyGroup();
            }

            store.RequestCombo(false);
            _wasSaleHitted = true;
        }        
    }

    private void OnEndlessTapped()
    {
        // The analytics call runs in the switch callback, once the endless screen is reached.
        ScreensManager.Instance.SwitchScreen<EndlessScreen>((s) =>
        {
            Analytics.HomeScreenKillingSpreePressed();
        });
    }

    public void OnShareGameTapped()
    {
        CallAndroidUtil.CallAndroid("ShareGame");

    }

    private void OnEndlessSpecialTapped()
    {
        // Needs a network connection, and reads SpecialEvent without a null check. OnShow shows
        // the special button only when an event exists, and Update hides it again when the event
        // expires.
        if (Utils.IsNetworkReachable())
        {
            var title = Strings.GetString(Singleton.MissionManager.EndLessManager.SpecialEvent.NameId);
            PopupsManager.CreateSpecialPopupWindow(title, Singleton.StartSpecialEvent);
        }
        else
        {
            GUIUtils.CreateNoNetworkPopup();
        }
    }

    private void OnSettingsTapped()
    {
        GameObject settings = Utils.LoadAndInstantiateFromAssetBundles("Assets/GUI/Prefabs/Options/Settings.prefab");
        var options = settings.GetComponent<Options>();
        options.Init();
    }

    private void OnICloudIconTapped()
    {
        Analytics.HomeScreenICloudPressed();
        ICloudPopup.OnICloudIconTapped(transform);
    }

    private void OnZenmetorChatIconTapped()
    {
        ZenmetorChat.Start();
    }

    /// <summary>
    /// Loads the texture only when the rank's icon path differs from the last one applied.
    /// </summary>
    private void UpdateRankIcon()
    {
        var current = Singleton.FrequentKillerClub.GetCurrentRankIconPath();
        if (current == _rankIconPath)
            return;

        _rankIconPath = current;

        _rankIconMaterial.mainTexture = Zenmetor.AssetBundles.AssetBundles.Load(_rankIconPath) as Texture2D;
    }

    /// <summary>
    /// Needs the screen to exist and its FacebookButton to carry a FacebookLoginButton; neither is
    /// checked.
    /// </summary>
    public static void ShowFacebookChat()
    {
        var safeHouseScreen = ScreensManager.Instance.FindScreen<SafehouseScreen>();
        safeHouseScreen._facebookLoginButton.ShowChat();
    }
    
    public static void ResetNewIcons()
    {
        var safeHouseScreen = ScreensManager.Instance.FindScreen<SafehouseScreen>();
        // Does nothing while no safehouse screen exists, so callers elsewhere can use it at any
        // time.
        if (null == safeHouseScreen)
            return;

        SetNewCountBadge(safeHouseScreen.gameObject.transform.FindChild("Right/MissionsButton/BadgeOffset/AvailCountOffset"), MissionsScreen.GetNewMissions().Count);
        SetNewCountBadge(safeHouseScreen.gameObject.transform.FindChild("Right/ChallengesButton/BadgeOffset/AvailCountOffset"), ChallengesScreen.GetNewChallenges().Count);
        // The store badge adds new unlocked items and gifts together. For example, 3 unlocks and 2
        // gifts show 5.
        SetNewCountBadge(safeHouseScreen.gameObject.transform.FindChild("Right/StoreButton/BadgeOffset/AvailCountOffset"), StoreScreen.GetNewUnlockedItemsCount() + StoreScreen.GetGiftsCount());
    }

    /// <summary>
    /// Uses RedBadge1 for counts 1–9 and RedBadge2 for 10 and above, so a count of 12 shows "12" on
    /// RedBadge2. Zero or a negative count hides both badges.
    /// </summary>
    private static void SetNewCountBadge(Transform countLabelOffset, int count)
    {
        var badge1 = countLabelOffset.FindChild("RedBadge1").gameObject;
        var badge2 = countLabelOffset.FindChild("RedBadge2").gameObject;

        if (count < 1)
        {
            badge1.SetActiveRecursively(false);
            badge2.SetActiveRecursively(false);
            return;
        }

        badge1.SetActiveRecursively(count < 10);
        badge2.SetActiveRecursively(count >= 10);

        if (count < 10)
        {
            countLabelOffset.FindChild("RedBadge1/AvailableCount1").gameObject.GetComponent<SpriteText>().Text = count.ToString();
        }
        else
        {
            countLabelOffset.FindChild("RedBadge2/AvailableCount2").gameObject.GetComponent<SpriteText>().Text = count.ToString();
        }
    }

    public void QuitApplicaiton()
    {
        StartCoroutine(CoQuit());
    }

    IEnumerator CoQuit()
    {
        // Waits half a second of scaled game time before quitting.
        yield return new WaitForSeconds(0.5f);
        Application.Quit();
    }

    public void OnClickYes()
    {
        QuitApplicaiton();
    }

    public void ExitPromptShow()
    {
        // Each call instantiates a new prompt and overwrites exitObj, so OnExitPromptClose
        // destroys only the most recent one.
        exitObj = Utils.LoadAndInstantiateFromAssetBundles(EXIT_GAME_PREFAB_PATH);
        GUIUtils.HookButton(Utils.FindComponent<UIButton>(exitObj.transform, "YesButton"), OnClickYes);
        GUIUtils.HookButton(Utils.FindComponent<UIButton>(exitObj.transform, "NoButton"), OnExitPromptClose);
        GUIUtils.HookButton(Utils.FindComponent<UIButton>(exitObj.transform, "CloseButton"),OnExitPromptClose);
    }

    public void OnExitPromptClose()
    {
        Destroy(exitObj);
        exitObj = null;
    }
}
