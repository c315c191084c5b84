using UnityEngine;

/// <summary>
/// PlayHaven placements and purchase tracking; the SDK has no bridge here, so each request is
/// written to the Debug log.
/// </summary>
public static class PlayHavenHelper
{
    public static void InsufficientFundsClosedInStore()
    {
        ContentRequest("insufficient_funds_closed_in_store");
    }

    public static void IAPCancelledInStore()
    {
        ContentRequest("iap_cancelled_in_store");
    }

    public static void SendIAPTracking(string productId, PlayHaven.PurchaseResolution resolution)
    {
        Debug.Log("PlayHaven: IAP tracking " + productId + ", 1, " + resolution);
    }

    public static void SendVGPTracking(PlayHaven.PurchaseResolution resolution)
    {
        Debug.Log("PlayHaven: VGP purchase " + resolution);
    }

    private static void ContentRequest(string placement)
    {
        Debug.Log("PlayHaven: content request " + placement);
    }
}
