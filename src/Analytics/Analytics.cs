/*
 * Builds named events with string parameters and hands them to AnalyticsFlurry.LogEvent; economy
 * and level events also go to Kontagent, either directly or through KontagentHelper.LogEvent.
 * Parameters turns alternating keys and values into a dictionary. PlayerLevel reads the level from
 * Singleton only once it is created and gives 0 before that, so events logged early in boot still
 * carry a level. The two home screen events go to AStats.Flurry instead of AnalyticsFlurry.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game events: Flurry (queued through AnalyticsFlurry) and, for the economy, Kontagent.
/// </summary>
public static class Analytics
{
    public static void LogGameRestart()
    {
        AnalyticsFlurry.LogEvent("GAME_RESTART", Parameters("Level", PlayerLevel.ToString()));
    }

    public static void LogABTestingDownloaded()
    {
        var abParameters = Zenmetor.ABTesting.ABTesting.parameters;
        // Both values are read from the downloaded parameters at the moment of the call.
        AnalyticsFlurry.LogEvent("AB_TESTING_DOWNLOADED", Parameters("QUALITY", abParameters.Get("QUALITY"),
            "FIRST_GAME_LAUNCH_DATE", abParameters.Get("FIRST_GAME_LAUNCH_DATE")));
    }

    public static void LogSoftCurrencyAdded(Player.CurrencySource source, int count, object sender)
    {
        // A null sender is logged as "none".
        AnalyticsFlurry.LogEvent("SOFT_CURRENCY_ADDED", Parameters("Source", source.ToString(), "Amount", count.ToString(),
            "Sender", sender != null ? sender.ToString() : "none"));
        // The source name is the first label and the added amount is the value.
        Zenmetor.Kontagent.Kontagent.LogEvent("CREDIT_SC", source.ToString(), null, null, PlayerLevel, count);
    }

    public static void LogLevelAchieved()
    {
        AnalyticsFlurry.LogEvent("LEVEL_ACHIEVED", Parameters("Level", PlayerLevel.ToString()));
        // The shorter helper sends the same level with no value.
        KontagentHelper.LogEvent("LEVEL_UP", null, null, PlayerLevel);
    }

    public static void LogConsumableUsed(string itemName, string kind)
    {
        AnalyticsFlurry.LogEvent("CONSUMABLE_USED", Parameters("Item", itemName, "Kind", kind));
        KontagentHelper.LogEvent("CONSUMABLE_USED", itemName, kind, PlayerLevel);
    }

    public static void ChallengeCardRedeemed()
    {
        AnalyticsFlurry.LogEvent("CHALLENGE_CARD_REDEEMED", Parameters("Level", PlayerLevel.ToString()));
    }

    public static void ChallengeCardOffer(string itemName, int price)
    {
        AnalyticsFlurry.LogEvent("CHALLENGE_CARD_OFFER", Parameters("Item", itemName, "Price", price.ToString()));
    }

    public static void HomeScreenKillingSpreePressed()
    {
        AStats.Flurry.LogEvent("HOME_SCREEN_BUTTON_PRESSED", "KILLING_SPREE");
    }

    public static void HomeScreenICloudPressed()
    {
        AStats.Flurry.LogEvent("HOME_SCREEN_BUTTON_PRESSED", "ICLOUD");
    }

    public static void LogIAPCompleted(CurrencyShopItem item, bool isInMission)
    {
        // Kontagent gets the price rounded to whole cents, so a price of 4.99 is sent as 499.
        AnalyticsFlurry.LogEvent("IAP_COMPLETED", Parameters("ProductId", item.productId, "Amount", ((int)item.amount).ToString(),
            "Currency", item.currency, "InMission", isInMission.ToString()));
        // Revenue in cents.
        Zenmetor.Kontagent.Kontagent.RevenueTracking(Mathf.RoundToInt(item.GetPrice() * 100f));
    }

    public static void LogIAPFailed(CurrencyShopItem item, bool isInMission, bool isVGP)
    {
        // ProductId is used here because a failure can arrive without an item.
        AnalyticsFlurry.LogEvent("IAP_FAILED", Parameters("ProductId", ProductId(item), "InMission", isInMission.ToString(),
            "VGP", isVGP.ToString()));
    }

    public static void LogIAPCancelled(CurrencyShopItem item)
    {
        AnalyticsFlurry.LogEvent("IAP_CANCELLED", Parameters("ProductId", ProductId(item)));
    }

    /// <summary>
    /// IAPLoading reports failures and cancels without an item at times.
    /// </summary>
    private static string ProductId(CurrencyShopItem item)
    {
        return item != null ? item.productId : "unknown";
    }

    private static Dictionary<string, object> Parameters(params string[] keysAndValues)
    {
        var parameters = new Dictionary<string, object>();
        // Keys sit at even indexes and their values at the following odd ones, so ("Level", "3")
        // gives one entry; a repeated key throws, as Dictionary.Add does.
        for (int i = 0; i < keysAndValues.Length; i += 2)
        {
            parameters.Add(keysAndValues[i], keysAndValues[i + 1]);
        }
        return parameters;
    }

    private static int PlayerLevel
    {
        // The Created check avoids touching Singleton.Player before Singleton exists.
        get { return Singleton.Created ? Singleton.Player.Level : 0; }
    }
}
