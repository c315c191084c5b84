using System;
using UnityEngine;
using Zenmetor.Plugins.AInAppPurchase;

/// <summary>
/// The buy button of an item (the UIButton on this object or below it). A tap buys an in-app item
/// through IAPLoading; an inventory item is bought when consumable or not owned, otherwise
/// equipped (bought again when purchaseOnly); nothing happens once it is equipped.
/// </summary>
public class BuyEquipEquippedHandler : MonoBehaviour
{
    private ShopConfigItem _item;
    private Action _onAction;
    private bool _purchaseOnly;
    private bool _hooked;

    /// <param name="onAction">Runs after each tap's buy or equip.</param>
    public void Init(ShopConfigItem item, Action onAction = null, bool purchaseOnly = false)
    {
        _item = item;
        _onAction = onAction;
        _purchaseOnly = purchaseOnly;

        if (!_hooked)
        {
            GUIUtils.HookButton(GetComponentInChildren<UIButton>(), OnTap);
            _hooked = true;
        }
    }

    private void OnTap()
    {
        IAPShopConfigItem iapItem = _item as IAPShopConfigItem;
        InventoryShopItem item = _item as InventoryShopItem;

        if (iapItem != null)
        {
            BuyItem(iapItem);
        }
        else if (_purchaseOnly || item.IsConsumable() || !item.IsPurchaised())
        {
            item.Purchase();
        }
        else if (!item.IsEquipped())
        {
            item.Equip();
        }
        else
        {
            return;
        }

        if (_onAction != null)
        {
            _onAction();
        }
    }

    /// <summary>
    /// Opens the transaction dialog for the item, then asks to confirm (currency packs; the
    /// confirmation's answer requests the purchase) or requests the purchase at once. The store's
    /// reply delivers the item through IAPLoading.
    /// </summary>
    public static void BuyItem(IAPShopConfigItem item)
    {
        IAPLoading iapLoading = Singleton.IAPLoading;
        iapLoading.CreateTransactionDialog(item);

        if (item is CurrencyShopItem)
        {
            iapLoading.ShowIAPBuyConfirmation(item);
        }
        else
        {
            AInAppPurchase.RequestPurchase(item.productId.Trim().ToLower(), ItemType.InAppProduct);
        }
    }
}
