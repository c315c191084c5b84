using System.Globalization;
using System.Xml.Serialization;

/// <summary>
/// An item bought with real money through the store's product id; Deliver gives what was paid for.
/// </summary>
public abstract class IAPShopConfigItem : ShopConfigItem
{
    [XmlAttribute("productId")]
    public string productId = string.Empty;

    /// <summary>Real-money price; -1 = not set (override entries).</summary>
    [XmlAttribute("price")]
    public float price = -1f;

    public abstract void Deliver();

    public float GetPrice()
    {
        return price;
    }

    public string GetPriceAsString()
    {
        return price.ToString(CultureInfo.InvariantCulture);
    }

    public override void Override(ShopConfigItem dest)
    {
        base.Override(dest);
        IAPShopConfigItem item = dest as IAPShopConfigItem;

        if (!string.IsNullOrEmpty(productId))
        {
            item.productId = productId;
        }

        if (price != -1f)
        {
            item.price = price;
        }
    }
}
