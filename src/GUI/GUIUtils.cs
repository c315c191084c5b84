using System;
using UnityEngine;
using Zenmetor.Localization;

/// <summary>
/// Helpers for the menus and popups, the store's sale scan and what the post-gameplay popups ask.
/// </summary>
public static class GUIUtils
{
    private const string VISIBLE_LAYER = "GUI";

    private static bool _itemsOnSale;
    private static Player _followedPlayer;
    private static int _knownLevel;
    private static Objective _specialShownFor;
    private static Objective _starsShownFor;
    private static Objective _challengesShownFor;
    private static object _shownClubReward;

    /// <summary>The sale item with the highest salePriority found by the last FindItemsOnSale.</summary>
    public static InventoryShopItem BestItemOnSale { get; private set; }

    /// <summary>True only while a mission runs; builds no Singleton.</summary>
    public static bool IsInMission
    {
        get { return Singleton.Created && Singleton.Stats.IsInMission; }
    }

    /// <summary>True in the menu level "GUI".</summary>
    public static bool IsInGUI
    {
        get { return Application.loadedLevelName == "GUI"; }
    }

    public static void HookButton(UIButton button, Action onTap)
    {
        button.tapDelegate += onTap;
    }

    /// <summary>
    /// The button named after the screen ("MissionsButton" for MissionsScreen, "StoreButton" for
    /// StoreScreen...), anywhere under root, switches to that screen.
    /// </summary>
    public static void HookScreenSwitchButton<T>(Transform root, Action<ScreenBase> onSwitched = null) where T : ScreenBase
    {
        string name = typeof(T).Name;
        if (name.EndsWith("Screen"))
        {
            name = name.Substring(0, name.Length - "Screen".Length);
        }
        UIButton button = Utils.FindComponent<UIButton>(root, name + "Button");
        if (button == null)
        {
            return;
        }
        HookButton(button, () => ScreensManager.Instance.SwitchScreen<T>(screen =>
        {
            if (onSwitched != null)
            {
                onSwitched(screen);
            }
        }));
    }

    /// <summary>Shows a hidden object with all it holds; one already shown is left as it is.</summary>
    public static void MakeVisible(Component c)
    {
        if (!c.gameObject.active)
        {
            c.gameObject.SetActiveRecursively(true);
        }
    }

    public static void MakeInvisible(Component c)
    {
        c.gameObject.SetActiveRecursively(false);
    }

    public static void SetToVisibleLayer(GameObject go)
    {
        Utils.SetLayerToRenderers(go, VISIBLE_LAYER);
    }

    /// <summary>The row shows the index of the item the list snapped to.</summary>
    public static void CalculateCurrentPage(IUIListObject item, UIScrollList list, ProgressRow row)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list.GetItem(i) == item)
            {
                row.CurrentValue = i;
                return;
            }
        }
    }

    public static PopupWindow CreateNoNetworkPopup()
    {
        return PopupsManager.CreateOKPopupWindow(Strings.GetString("NO CONNECTION"), Strings.GetString("INTERNET CONNECTION IS REQUIRED. PLEASE, CHECK YOUR INTERNET CONNECTION AND TRY AGAIN."), null, false);
    }

    /// <summary>
    /// A sale is on when an inventory item on sale can be bought (the best of them is kept) or a
    /// currency pack has a sale description.
    /// </summary>
    public static bool FindItemsOnSale()
    {
        _itemsOnSale = false;
        BestItemOnSale = null;
        foreach (ShopConfigItem item in Singleton.ShopConfig.items)
        {
            InventoryShopItem inventoryItem = item as InventoryShopItem;
            CurrencyShopItem currencyItem = item as CurrencyShopItem;
            if (inventoryItem != null && inventoryItem.isOnSale && inventoryItem.IsAvailableForPurchase())
            {
                _itemsOnSale = true;
                if (BestItemOnSale == null || inventoryItem.salePriority > BestItemOnSale.salePriority)
                {
                    BestItemOnSale = inventoryItem;
                }
            }
            else if (currencyItem != null && !string.IsNullOrEmpty(currencyItem.saleDescription))
            {
                _itemsOnSale = true;
            }
        }
        return _itemsOnSale;
    }

    public static bool IsItemsOnSale()
    {
        return _itemsOnSale;
    }

    /// <summary>Scans the new config for sales and follows the player's level for the level-up screen.</summary>
    public static void OnShopConfigLoaded()
    {
        FindItemsOnSale();
        FollowPlayerLevel();
    }

    public static void OnInventoryItemPurchased(InventoryShopItem item)
    {
        FindItemsOnSale();
        SafehouseScreen.ResetNewIcons();
    }

    /// <summary>Once per ended special-event mission.</summary>
    public static bool ShouldShowEndlessSpecial()
    {
        MissionManager missions = Singleton.MissionManager;
        Objective ended = Singleton.Objective;
        if (ended == null || !ended.WasMissionResultSetted || ended == _specialShownFor
            || missions.ActiveMission == null || !missions.ActiveMission.IsEndlessSpecial
            || missions.EndLessManager.SpecialEvent == null)
        {
            return false;
        }
        _specialShownFor = ended;
        return true;
    }

    /// <summary>Club stars come from the challenges completed in gameplay; once per ended mission.</summary>
    public static bool WasStarsEarnedInGameplay()
    {
        return ChallengesCompletedInEndedMission(ref _starsShownFor);
    }

    /// <summary>Once per reward the club gave for a new rank.</summary>
    public static bool ShouldShowFrequentKillerClubLevelUp()
    {
        object reward = Singleton.FrequentKillerClub.LastReward;
        if (reward == null || reward.Equals(_shownClubReward))
        {
            return false;
        }
        _shownClubReward = reward;
        return true;
    }

    /// <summary>Once per ended mission.</summary>
    public static bool WasChallengesCompletedInGameplay()
    {
        return ChallengesCompletedInEndedMission(ref _challengesShownFor);
    }

    private static bool ChallengesCompletedInEndedMission(ref Objective shownFor)
    {
        Objective ended = Singleton.Objective;
        if (World.GetChallengesCompletedInGameplay().Count == 0 || ended == null || !ended.WasMissionResultSetted || ended == shownFor)
        {
            return false;
        }
        shownFor = ended;
        return true;
    }

    /// <summary>The player's level passed OldLevel (the level before the first level-up not shown yet).</summary>
    public static bool ShouldShowLevelUpScreen()
    {
        Player player = Singleton.Player;
        return player.OldLevel >= 0 && player.Level > player.OldLevel;
    }

    private static void FollowPlayerLevel()
    {
        Player player = Singleton.Player;
        if (player == _followedPlayer)
        {
            return;
        }
        _followedPlayer = player;
        _knownLevel = player.Level;
        player.AddLevelChangedDelegate(OnPlayerLevelChanged);
    }

    private static void OnPlayerLevelChanged(int delta, int newLevel)
    {
        if (newLevel > _knownLevel && _followedPlayer.OldLevel < 0)
        {
            _followedPlayer.OldLevel = _knownLevel;
        }
        _knownLevel = newLevel;
    }
}
