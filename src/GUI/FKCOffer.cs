/*
 * Fills in the item's name, price and buy button, and listens for the item's purchase so that the
 * given onBuy action runs.
 */
using System;
using UnityEngine;
using Zenmetor.Localization;

/// <summary>The club's weapon offer: its "BuyButton" buys the item, and onBuy runs once it is bought.</summary>
public class FKCOffer : MonoBehaviour
{
    private InventoryShopItem _item;
    private Action _onBuy;

    public void SetOfferItem(InventoryShopItem item, Action onBuy)
    {
        _item = item;
        _onBuy = onBuy;
        Popup.MakeText(transform, "Name").Text = Strings.GetString(item.NameId);
        Popup.MakeText(transform, "Price").Text = Utils.SplitWithCommas((int)item.price);
        item.AddOnPurchaseAction(OnPurchased);
        Popup.MakeButton(transform, "BuyButton", Strings.GetString("BUY"), item.Purchase);
    }

    private void OnPurchased(string id)
    {
        // Unhooking first keeps a later purchase of the same item from running onBuy again.
        _item.RemoveOnPurchaseAction(OnPurchased);
        _onBuy();
    }

    private void OnDestroy()
    {
        // An offer closed before any purchase still drops its listener here.
        if (_item != null)
        {
            _item.RemoveOnPurchaseAction(OnPurchased);
        }
    }
}
