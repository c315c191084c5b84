using UnityEngine;
using Zenmetor.Localization;

/// <summary>
/// An item plate. Optional children: "Name" and "Price" (SpriteText), "BuyButton"
/// (BuyEquipEquippedHandler), and an AmountHandler showing a consumable's count.
/// </summary>
public class InventoryStoreFrontItemPlate : StoreFrontItem
{
    public override void Init(ShopConfigItem item)
    {
        Init(item, true, true);
    }

    public void Init(ShopConfigItem item, bool showPrice, bool showBuyButton)
    {
        InventoryShopItem inventoryItem = item as InventoryShopItem;
        IAPShopConfigItem iapItem = item as IAPShopConfigItem;

        SpriteText nameText = Utils.FindComponent<SpriteText>(transform, "Name");
        if (nameText != null)
        {
            nameText.Text = Strings.GetString(inventoryItem != null ? inventoryItem.NameId : item.nameId);
        }

        SpriteText priceText = Utils.FindComponent<SpriteText>(transform, "Price");
        if (priceText != null)
        {
            if (showPrice && inventoryItem != null)
            {
                priceText.Text = Utils.SplitWithCommas((int)inventoryItem.price);
            }
            else if (showPrice && iapItem != null)
            {
                priceText.Text = iapItem.GetPriceAsString();
            }
            else
            {
                priceText.gameObject.SetActiveRecursively(false);
            }
        }

        BuyEquipEquippedHandler buyButton = Utils.FindComponent<BuyEquipEquippedHandler>(transform, "BuyButton");
        if (buyButton != null)
        {
            if (showBuyButton)
            {
                buyButton.Init(item);
            }
            else
            {
                buyButton.gameObject.SetActiveRecursively(false);
            }
        }

        AmountHandler amountHandler = GetComponentInChildren<AmountHandler>();
        if (amountHandler != null && inventoryItem != null && inventoryItem.IsConsumable() && !(inventoryItem is BundleShopItem))
        {
            amountHandler.Init(inventoryItem);
        }
    }
}
