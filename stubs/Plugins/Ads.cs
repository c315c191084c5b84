// Stand-in for the video ads SDK: no ad is shown and nothing is awarded by itself; a test sends an
// award with VideoAds.RaiseAwarded.
using System;
using System.Collections.Generic;

namespace Zenmetor.Plugins.AAds
{
    public class VideoAdsReward
    {
        public VideoAdsReward(string network, string currency, int amount)
        {
            Network = network;
            Currency = currency;
            Amount = amount;
        }

        /// <summary>The ad network, e.g. "adcolony" or "flurry".</summary>
        public string Network { get; private set; }

        public string Currency { get; private set; }

        public int Amount { get; private set; }
    }

    public class VideoAdsAwardEventArgs : EventArgs
    {
        public VideoAdsAwardEventArgs(IEnumerable<VideoAdsReward> rewards, int amount)
        {
            Rewards = rewards;
            Amount = amount;
        }

        public IEnumerable<VideoAdsReward> Rewards { get; private set; }

        /// <summary>The amount shown for the whole award.</summary>
        public int Amount { get; private set; }
    }

    public static class VideoAds
    {
        public static event EventHandler<VideoAdsAwardEventArgs> VideoAdsAwarded;

        /// <summary>Stand-in only: the SDK awards a watched video.</summary>
        public static void RaiseAwarded(VideoAdsAwardEventArgs args)
        {
            if (VideoAdsAwarded != null)
            {
                VideoAdsAwarded(null, args);
            }
        }
    }
}
