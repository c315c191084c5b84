/*
 * Fills the bundle-contents dialog. It sets the title from the bundle's localized name and adds
 * one instantiated item-plate prefab per visible item reference to the scroll list. It then sizes
 * the page-progress row to the plate count and passes the bundle to the buy button.
 */
using UnityEngine;
using AJavaTools;
using Zenmetor.Localization;

public class BundlePackDialog : MonoBehaviour 
{
    public void Init(BundleShopItem item)
    {
        SpriteText titleText = Utils.FindComponent<SpriteText>(transform, "TitleText");
        titleText.Text = Strings.GetString(item.NameId);

        var list = Utils.FindComponent<UIScrollList>(transform, "ItemsList");
        var row = Utils.FindComponent<ProgressRow>(transform, "ProgressRow");
        foreach (var itemRef in item.ItemRefs)
        {
            var itemPlateUI = Utils.LoadAndInstantiateFromAssetBundles(
                "Assets/GUI/Prefabs/Store/ItemPlates/ItemFromBundlePlate.prefab");
            var plate = itemPlateUI.GetComponent<InventoryStoreFrontItemPlate>();
            plate.Init(itemRef.item, false, false);

            var itemContainer = itemPlateUI.AddComponent<UIListItemContainer>();
            itemContainer.ScanChildren();
            list.AddItem(itemContainer);
            list.UpdateCamera();
        }

        row.MaxValue = list.Count;
        
        // A single plate leaves nothing to page through, so the row is hidden.
        if(row.MaxValue == 1)
        {
            row.gameObject.SetActiveRecursively(false);
        }
        else
        {
            // Starts at MaxValue - 1; with 3 plates, CurrentValue is 2. After each snap,
            // CalculateCurrentPage recomputes it from the list.
            row.CurrentValue = row.MaxValue - 1;		
            list.AddItemSnappedDelegate(x =>
            {
                GUIUtils.CalculateCurrentPage(x, list, row);
            });
        }        

        BuyEquipEquippedHandler buyButton = Utils.FindComponent<BuyEquipEquippedHandler>(transform, "BuyButton");
        // The buy button receives the whole bundle, with null and false for its other two
        // arguments.
        buyButton.Init(item, null, false);
    }
}
