/*
 * Checks what DynamicConfig exposes after Singleton is first touched: the default config's values,
 * or those of a downloaded copy when one sits at the configs cache path. Touching
 * Singleton.Instance is what triggers the load in both tests. Settings that affect loading, such
 * as the locale or the cached file, must therefore be in place before it.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The dynamic config, from its default or its downloaded copy.</summary>
public class DynamicConfigTests : GameTest
{
    [Fact]
    public void LoadReadsTheVarsReviveCostsInOrderGiftTriggersAndLocalizedRewards()
    {
        // The locale is set before loading, so the reward texts come back already in that locale.
        Zenmetor.Localization.Strings.Locale = "zh-Hans";
        // GetType is called only to force Singleton.Instance to be created, which loads the
        // config.
        Singleton.Instance.GetType();

        Assert.Equal(10, DynamicConfig.FacebookHCBonus);
        Assert.Equal("http://links.example/chat", DynamicConfig.ZenmetorChatLink);
        Assert.Equal(5f, DynamicConfig.ReviveTimerSec);
        Assert.Equal(7, DynamicConfig.EndlessCombinedLevelLock);
        Assert.Equal(3, DynamicConfig.FreeGiftPopupLevel);
        Assert.Equal("Red", DynamicConfig.StoreSaleBadgeColor);
        // Revive costs are kept in the order of their numbered entries.
        Assert.Equal(new[] { 5, 10, 20 }, new[] { DynamicConfig.ReviveCostHC.GetItem(0), DynamicConfig.ReviveCostHC.GetItem(1), DynamicConfig.ReviveCostHC.GetItem(2) });
        Assert.Equal(3, DynamicConfig.ReviveCostHC.Count);
        Assert.Equal(2, DynamicConfig.SpecialReviveCostHC.Count);
        Assert.Equal("bundle_starter", DynamicConfig.FreeGiftIAPTriggers.GetItem(1));
        FreeGiftOffer.RewardedItem reactix = DynamicConfig.FreeGiftRewardedItems.GetItem(1);
        Assert.Equal("reactix", reactix.inStoreId);
        Assert.Equal("反应剂", reactix.localizationNameId);
        Assert.Equal("免费礼物", reactix.localizationBottomTextId);
    }

    [Fact]
    public void TheDownloadedCopyIsReadInsteadOfTheDefaultAndReviveCostsStopAtTheFirstGap()
    {
        string copy = Utils.GetConfigsCachePath("DynamicConfig");
        Directory.CreateDirectory(Path.GetDirectoryName(copy));
        // The copy skips reviveCostHC2, so reading stops after the first cost and reviveCostHC3 is
        // never reached: the list holds just 7.
        File.WriteAllText(copy, "<dynamicConfig><vars><facebookHCBonus value=\"25\"/><reviveCostHC1 value=\"7\"/>"
            + "<reviveCostHC3 value=\"9\"/></vars><freeGiftRewards><item inStoreId=\"medkit\"/></freeGiftRewards></dynamicConfig>");
        Singleton.Instance.GetType();

        Assert.Equal(25, DynamicConfig.FacebookHCBonus);
        Assert.Equal(1, DynamicConfig.ReviveCostHC.Count);
        Assert.Equal(7, DynamicConfig.ReviveCostHC.GetItem(0));
        // Sections absent from the copy leave their lists empty, and a reward item with no name
        // attribute gets an empty localization name.
        Assert.Equal(0, DynamicConfig.SpecialReviveCostHC.Count);
        Assert.Equal(0, DynamicConfig.FreeGiftIAPTriggers.Count);
        Assert.Equal(string.Empty, DynamicConfig.FreeGiftRewardedItems.GetItem(0).localizationNameId);
    }
}
