// Stand-in for the store channel SDK (AZalvodorTools): the channel and SDK sound are settings; no
// purchase or gift arrives by itself, a test sends one with IAP.RaiseBuyComplete/Gifting.RaiseDeliverGift.
using System;
using UnityEngine;
using Zenmetor.Plugins.AZalvodor;

namespace Zenmetor.Plugins.AZalvodor
{
    /// <summary>The names, less "_" and upper-cased, are the content server's channel folders.</summary>
    public enum ZalvodorChannelType
    {
        GOOGLE,
        _360,
        kSDK
    }

    public enum ZalvodorPurchaseResult
    {
        Success,
        Failed
    }
}

public static class AZalvodorTools
{
    public static void Init()
    {
        Debug.Log("AZalvodorTools.Init()");
    }

    public static class Gifting
    {
        /// <summary>A gift command: "A&lt;n&gt;" soft currency, "B&lt;n&gt;" hard currency, "C..." open mission.</summary>
        public static event Action<string> DeliverGiftCallback;

        /// <summary>Stand-in only: the SDK delivers a gift command.</summary>
        public static void RaiseDeliverGift(string cmd)
        {
            if (DeliverGiftCallback != null)
            {
                DeliverGiftCallback(cmd);
            }
        }
    }

    public static class IAP
    {
        /// <summary>Setting (GAME_SDK_SOUND = "false" turns it off; default true).</summary>
        public static bool SdkSoundEnabled { get; set; } = Environment.GetEnvironmentVariable("GAME_SDK_SOUND") != "false";

        public static event Action<ZalvodorPurchaseResult, string> BuyCompleteCallback;

        public static bool GetIsSdkSoundEnabled()
        {
            return SdkSoundEnabled;
        }

        /// <summary>Stand-in only: the SDK reports a finished purchase.</summary>
        public static void RaiseBuyComplete(ZalvodorPurchaseResult result, string productId)
        {
            if (BuyCompleteCallback != null)
            {
                BuyCompleteCallback(result, productId);
            }
        }
    }

    public static class Settings
    {
        /// <summary>Setting (GAME_CHANNEL, a ZalvodorChannelType name; default GOOGLE).</summary>
        public static ZalvodorChannelType Channel { get; set; } = (ZalvodorChannelType)Enum.Parse(typeof(ZalvodorChannelType), Environment.GetEnvironmentVariable("GAME_CHANNEL") ?? "GOOGLE");

        public static ZalvodorChannelType GetChannel()
        {
            return Channel;
        }
    }
}
