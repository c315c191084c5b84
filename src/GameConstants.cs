/*
 * Holds compile-time keys, identifiers and secrets for external advertising, analytics,
 * push-notification and store services. It also holds the base address for downloadable asset
 * bundles and the address of the review page.
 */
using UnityEngine;

/// <summary>
/// Class contains all global constants.
/// </summary>
public sealed class GameConstants
{
    /// <summary>
    /// Each const value is copied into calling code at compile time, so any change to one of these
    /// values needs those callers rebuilt.
    /// </summary>
    public const string PLAYHAVEN_APP_TOKEN = "YOUR_PLAYHAVEN_APP_TOKEN";
    public const string PLAYHAVEN_SECRET_CODE = "YOUR_PLAYHAVEN_SECRET_CODE";
    public const string ANDROID_MARKET_KEY = "YOUR_ANDROID_MARKET_PUBLIC_KEY";
    public const string MAT_ZenmetorAdvertiserID = "YOUR_MAT_ADVERTISER_ID";
    public const string MAT_CK2AppKey = "YOUR_MAT_APP_KEY";

    // Adcolony
    public const string ADCOLONY_AppID = "YOUR_ADCOLONY_APP_ID";
    public const string ADCOLONY_ZoneID = "YOUR_ADCOLONY_ZONE_ID";
    public const string ADCOLONY_SecretKey = "YOUR_ADCOLONY_SECRET_KEY";

    public const string ASSET_BUNDLES_URL = "http://assets.example/contractkiller2";

    public const string FLURRY_API_KEY = "YOUR_FLURRY_API_KEY";

    public const string KONTAGENT_PROJECT_KEY = "YOUR_KONTAGENT_PROJECT_KEY";

    public const string URBANAIRSHIP_KEY = "YOUR_URBANAIRSHIP_KEY";
    public const string URBANAIRSHIP_SECRET = "YOUR_URBANAIRSHIP_SECRET";
    public const string URBANAIRSHIP_MASTER = "YOUR_URBANAIRSHIP_MASTER";

    public const string RATE_ME_URL = "http://rate.example/gcs/iphone/iphone.jsp?t=contractkiller2&src=contractkiller2&p=android&page=review";
}
