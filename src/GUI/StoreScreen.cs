/*
 * Runs the store screen on top of a StoreFrontView found among its children, including inactive
 * ones. Showing the screen initializes that view with the shared shop config when the view holds a
 * different one. The navigation methods select a group in both the group container and the item
 * container. The two static counters walk the config without touching the view. Both skip groups
 * with null item references, and both count an item only once even when several groups hold it.
 */
using System.Collections.Generic;
using Package.StoreFront;
using UnityEngine;
using Zenmetor.Localization;

/// <summary>The store: a StoreFrontView among its children, filled with the shop config.</summary>
public class StoreScreen : ScreenBase
{
    public override string Name
    {
        get { return Strings.GetString("STORE"); }
    }

    protected override void OnShow()
    {
        StoreFrontView view = View;
        // This is a reference comparison, so Init runs again only after Singleton.ShopConfig has
        // been replaced, not on every show.
        if (view.shopConfig != Singleton.ShopConfig)
        {
            view.Init(Singleton.ShopConfig);
        }
    }

    /// <summary>Shows the item's group and scrolls to the item.</summary>
    public void ScrollToItem(InventoryShopItem item)
    {
        foreach (ShopConfigGroup group in Singleton.ShopConfig.groups)
        {
            if (group.itemRefs == null)
            {
                continue;
            }
            // Index counts only items marked readyToShow, and skipped items don't advance it; with
            // the first of three items not ready, the third item gets index 1.
            int index = 0;
            foreach (ShopConfigGroup.Reference reference in group.itemRefs)
            {
                if (!reference.item.readyToShow)
                {
                    continue;
                }
                if (reference.item.id == item.id)
                {
                    ShowGroup(group);
                    View.itemContainer.GetComponentInChildren<UIScrollList>().ScrollToItem(index, 0.5f);
                    return;
                }
                index++;
            }
        }
    }

    /// <summary>Shows the first group selling currency.</summary>
    public void SelectCurrencyGroup()
    {
        foreach (ShopConfigGroup group in Singleton.ShopConfig.groups)
        {
            // Only the first matching group in config order is shown; when no group matches,
            // nothing changes.
            if (group.itemRefs != null && group.itemRefs.Exists(r => r.item is CurrencyShopItem))
            {
                ShowGroup(group);
                return;
            }
        }
    }

    /// <summary>Unfolds (true) or folds (false) the group buttons of a combo group container.</summary>
    public void RequestCombo(bool show)
    {
        // When the group container is not a combo container, the method does nothing in either
        // direction.
        ComboStoreFrontGroupContainer combo = View.groupContainer as ComboStoreFrontGroupContainer;
        if (combo == null)
        {
            return;
        }
        if (show)
        {
            combo.UnfoldButtons();
        }
        else
        {
            combo.FoldButtons();
        }
    }

    /// <summary>New for the player's level, over the whole store.</summary>
    public static int GetNewUnlockedItemsCount()
    {
        int level = Singleton.Player.Level;
        List<InventoryShopItem> counted = new List<InventoryShopItem>();
        // Unlike GetGiftsCount, this walks rawGroups and rawItemRefs rather than groups and
        // itemRefs.
        foreach (ShopConfigGroup group in Singleton.ShopConfig.rawGroups)
        {
            if (group.itemRefs == null)
            {
                continue;
            }
            foreach (ShopConfigGroup.Reference reference in group.rawItemRefs)
            {
                InventoryShopItem item = reference.item as InventoryShopItem;
                // The counted list removes duplicates, so one item held by two groups adds 1, not
                // 2.
                if (item != null && !counted.Contains(item) && item.IsNewForLevel(level))
                {
                    counted.Add(item);
                }
            }
        }
        return counted.Count;
    }

    /// <summary>Free items in the store the player can take and has not taken yet.</summary>
    public static int GetGiftsCount()
    {
        List<InventoryShopItem> gifts = new List<InventoryShopItem>();
        foreach (ShopConfigGroup group in Singleton.ShopConfig.groups)
        {
            if (group.itemRefs == null)
            {
                continue;
            }
            foreach (ShopConfigGroup.Reference reference in group.itemRefs)
            {
                InventoryShopItem item = reference.item as InventoryShopItem;
                // An item counts as a gift when its price is zero or less, it is not consumable,
                // it is purchasable now, and it has not been counted already.
                if (item != null && item.price <= 0f && !item.IsConsumable() && !gifts.Contains(item) && item.IsAvailableForPurchase())
                {
                    gifts.Add(item);
                }
            }
        }
        return gifts.Count;
    }

    private StoreFrontView View
    {
        // This takes the first StoreFrontView, including inactive ones; with none under the
        // object, indexing [0] throws.
        get { return gameObject.GetComponentsInChildren<StoreFrontView>(true)[0]; }
    }

    private void ShowGroup(ShopConfigGroup group)
    {
        StoreFrontView view = View;
        view.groupContainer.SelectGroup(group);
        view.itemContainer.ShowGroup(group);
    }
}
