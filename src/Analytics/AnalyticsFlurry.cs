/*
 * Every event here goes through LogEvent into FlurryCache, which queues it. The purchase events
 * share ItemParameters, which gives an item's id, price and currency.
 */
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Flurry events; they are queued in FlurryCache and sent outside missions.
/// </summary>
public static class AnalyticsFlurry
{
    public static void LogConsumablePurchased(InventoryShopItem item)
    {
        LogEvent("CONSUMABLE_PURCHASED", ItemParameters(item));
    }

    public static void LogDurablePurchased(InventoryShopItem item)
    {
        LogEvent("DURABLE_PURCHASED", ItemParameters(item));
    }

    public static void LogEvent(string eventName, Dictionary<string, object> parameters)
    {
        FlurryCache.LogEvent(eventName, parameters);
    }

    public static void LogTutorialStep(string stepName)
    {
        var parameters = new Dictionary<string, object>();
        parameters.Add("Step", stepName);
        LogEvent("TUTORIAL_STEP", parameters);
    }

    private static Dictionary<string, object> ItemParameters(InventoryShopItem item)
    {
        var parameters = new Dictionary<string, object>();
        parameters.Add("Item", item.id);
        // Invariant culture keeps the decimal point fixed, so 1.5 is written "1.5" and never "1,5"
        // on a comma-decimal device.
        parameters.Add("Price", item.price.ToString(CultureInfo.InvariantCulture));
        parameters.Add("Currency", item.currency);
        return parameters;
    }
}
