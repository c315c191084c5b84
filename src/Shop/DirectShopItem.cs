using System.Xml.Serialization;

/// <summary>
/// An inventory item (by id, attribute "item") sold directly for real money.
/// </summary>
[XmlType("directItem")]
public class DirectShopItem : IAPShopConfigItem
{
    [XmlAttribute("item")]
    public string itemId = string.Empty;

    [XmlAttribute("fullPrefab")]
    public string fullPrefab = string.Empty;

    public string Name
    {
        get
        {
            return Zenmetor.Localization.Strings.GetString(nameId);
        }
    }

    public string FullPrefab
    {
        get
        {
            return fullPrefab;
        }
    }

    /// <summary>
    /// Gives (and equips) the item, then closes the transaction dialog with the success message.
    /// </summary>
    public override void Deliver()
    {
        InventoryShopItem item = Singleton.ShopConfig.items.Find(x => x.id == itemId) as InventoryShopItem;
        item.Give();
        if (item.ShouldEquipOnPurchase())
        {
            item.Equip();
        }

        Singleton.IAPLoading.CreateSuccessDialog(this);
    }

    public override void Override(ShopConfigItem dest)
    {
        base.Override(dest);
        DirectShopItem item = dest as DirectShopItem;

        if (!string.IsNullOrEmpty(itemId))
        {
            item.itemId = itemId;
        }

        if (!string.IsNullOrEmpty(fullPrefab))
        {
            item.fullPrefab = fullPrefab;
        }
    }
}
