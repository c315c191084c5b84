using System.Xml.Serialization;

/// <summary>
/// A pack of soft ("soft") or hard (any other value) currency bought with real money.
/// </summary>
[XmlType("currencyItem")]
public class CurrencyShopItem : IAPShopConfigItem
{
    [XmlAttribute("currency")]
    public string currency = string.Empty;

    /// <summary>-1 = not set (override entries).</summary>
    [XmlAttribute("amount")]
    public float amount = -1f;

    [XmlAttribute("saleDescription")]
    public string saleDescription = string.Empty;

    /// <summary>
    /// Credits the amount, then closes the transaction dialog with the success message.
    /// </summary>
    public override void Deliver()
    {
        if (currency == "soft")
        {
            Singleton.Player.AddSoftCurrency((int)amount, Player.CurrencySource.IAP, string.Empty, "CREDIT_SC");
        }
        else
        {
            Singleton.Player.AddHardCurrency((int)amount, Player.CurrencySource.IAP, "CREDIT_GC_PURCHASE", string.Empty);
        }

        Singleton.IAPLoading.CreateSuccessDialog(this);
    }

    public override void Override(ShopConfigItem dest)
    {
        base.Override(dest);
        CurrencyShopItem item = dest as CurrencyShopItem;

        if (!string.IsNullOrEmpty(currency))
        {
            item.currency = currency;
        }

        if (amount != -1f)
        {
            item.amount = amount;
        }

        if (!string.IsNullOrEmpty(saleDescription))
        {
            item.saleDescription = saleDescription;
        }
    }
}
