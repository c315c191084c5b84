/*
 * Each store purchase goes through LogPurchase. It sends the event name, two labels, the item's
 * currency and the player level to Kontagent, with the price rounded to a whole number as the
 * value. Tutorial steps go through KontagentHelper and send no value.
 */
using UnityEngine;

/// <summary>
/// Kontagent events of the store and the tutorial; the value sent is the price paid.
/// </summary>
public static class AnalyticsKontagent
{
    public static void LogCurrencySink(InventoryShopItem item)
    {
        LogPurchase("CURRENCY_SINK", item.currency, item.id, item);
    }

    public static void LogUpgradeItemPurchased(WeaponUpgradeShopItem item)
    {
        LogPurchase("UPGRADE_PURCHASED", item.NameId, item.id, item);
    }

    public static void LogWeaponItemPurchased(WeaponShopItem item)
    {
        LogPurchase("WEAPON_PURCHASED", AnalyticsUtils.GetWeaponStringImpl(item.Weapon), item.id, item);
    }

    public static void LogConsumableItemPurchased(InventoryShopItem item)
    {
        LogPurchase("CONSUMABLE_PURCHASED", item.NameId, item.id, item);
    }

    public static void LogTutorialStep(string step)
    {
        KontagentHelper.LogEvent("TUTORIAL_STEP", step, null, PlayerLevel);
    }

    private static void LogPurchase(string name, string st1, string st2, InventoryShopItem item)
    {
        // Rounding makes the value an int, so a price of 4.6 is sent as 5.
        Zenmetor.Kontagent.Kontagent.LogEvent(name, st1, st2, item.currency, PlayerLevel, Mathf.RoundToInt(item.price));
    }

    private static int PlayerLevel
    {
        // This is 0 until Singleton exists, as in the other analytics classes.
        get { return Singleton.Created ? Singleton.Player.Level : 0; }
    }
}
