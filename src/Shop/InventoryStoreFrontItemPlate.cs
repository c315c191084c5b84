/*
 * Fills an item plate's optional children from a shop item: the name, a price for inventory or
 * real-money items, a buy button that either opens the bundle dialog or is handed the item, and a
 * count for consumables. Each child that the chosen options or the item's type leave unused is
 * hidden.
 */
using UnityEngine;
using Zenmetor.Localization;

/// <summary>
/// An item plate. Optional children: "Name" and "Price" (SpriteText), "BuyButton"
/// (BuyEquipEquippedHandler), and an AmountHandler showing a consumable's count.
/// </summary>
public class InventoryStoreFrontItemPlate : StoreFrontItem
{
    private const string BUNDLE_DIALOG_PREFAB = "Assets/GUI/Prefabs/Store/BundlePackDialog.prefab";

    public override void Init(ShopConfigItem item)
    {
        Init(item, true, true);
    }

    public void Init(ShopConfigItem item, bool showPrice, bool showBuyButton)
    {
        // Either cast may give null; an item of neither kind still gets a name from nameId, but
        // its price is hidden.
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
                // The int cast drops any fraction before formatting, e.g. 12.9 becomes 12.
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
            // Each press loads and instantiates a new dialog from the asset bundles and passes it
            // the captured item.
            if (showBuyButton && item is BundleShopItem)
            {
                // A bundle's plate opens the bundle's dialog, whose own BuyButton buys it.
                GUIUtils.HookButton(buyButton.GetComponentInChildren<UIButton>(), () =>
                    Utils.LoadAndInstantiateFromAssetBundles(BUNDLE_DIALOG_PREFAB).GetComponent<BundlePackDialog>().Init((BundleShopItem)item));
            }
            else if (showBuyButton)
            {
                buyButton.Init(item);
            }
            else
            {
                buyButton.gameObject.SetActiveRecursively(false);
            }
        }

        AmountHandler amountHandler = GetComponentInChildren<AmountHandler>();
        // Bundles get no count, even when they report themselves as consumable.
        if (amountHandler != null && inventoryItem != null && inventoryItem.IsConsumable() && !(inventoryItem is BundleShopItem))
        {
            amountHandler.Init(inventoryItem);
        }
    }
}
