// Stand-in for the analytics SDKs (Flurry as CFlurry and AStats.Flurry, Kontagent, MobileAppTracking)
// and PlayHaven's purchase enum: each event given is written to the Debug log with its arguments.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class CFlurry
{
    public static void LogEvent(string eventId, Dictionary<string, object> parameters)
    {
        Debug.Log("CFlurry.LogEvent(" + eventId + (parameters != null ? ", " + string.Join(", ", parameters) : string.Empty) + ")");
    }
}

namespace AStats
{
    public static class Flurry
    {
        public static void StartSession()
        {
            Debug.Log("Flurry.StartSession()");
        }

        public static void EndSession()
        {
            Debug.Log("Flurry.EndSession()");
        }

        public static void LogEvent(string eventName, string value)
        {
            Debug.Log("Flurry.LogEvent(" + eventName + ", " + value + ")");
        }
    }

    public static class Kontagent
    {
        public static void LogEvent(string name, string[] args)
        {
            Debug.Log("Kontagent.LogEvent(" + name + ", [" + string.Join(", ", args) + "])");
        }

        public static void RevenueTracking(int value)
        {
            Debug.Log("Kontagent.RevenueTracking(" + value + ")");
        }
    }
}

namespace Zenmetor.MobileAppTracking
{
    public static class MobileAppTracking
    {
        /// <summary>
        /// This only logs. No tracking session starts, whereas the SDK would begin tracking here.
        /// </summary>
        public static void Init(string advertiserId, string conversionKey)
        {
            Debug.Log("MobileAppTracking.Init(" + advertiserId + ", " + conversionKey + ")");
        }

        public static void TrackAction(string eventName)
        {
            Debug.Log("MobileAppTracking.TrackAction(" + eventName + ")");
        }

        public static void TrackAction(string eventName, string itemName, float itemPrice, string currencyCode)
        {
            Debug.Log("MobileAppTracking.TrackAction(" + eventName + ", " + itemName + ", " + itemPrice.ToString(CultureInfo.InvariantCulture) + ", " + currencyCode + ")");
        }
    }
}

namespace PlayHaven
{
    public enum PurchaseResolution
    {
        Buy,
        Cancel,
        Error
    }
}
