/*
 * Sends one event, the store button in killing spree mode, to the Flurry queue with the level as a
 * string, and to Kontagent with the level as a number.
 */
using System.Collections.Generic;

/// <summary>
/// Events of the killing spree (endless) mode.
/// </summary>
public static class KillingSpreeAnalytics
{
    public static void LogStoreButtonPressed()
    {
        var parameters = new Dictionary<string, object>();
        parameters.Add("Level", PlayerLevel.ToString());
        AnalyticsFlurry.LogEvent("KILLING_SPREE_STORE_BUTTON_PRESSED", parameters);
        KontagentHelper.LogEvent("KILLING_SPREE", "STORE_BUTTON_PRESSED", null, PlayerLevel);
    }

    private static int PlayerLevel
    {
        get { return Singleton.Created ? Singleton.Player.Level : 0; }
    }
}
