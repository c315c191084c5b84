/*
 * Checks the shop configuration Singleton builds from the Stores config, its StoresOverride, new
 * ranges, hidden entries and bundle contents. Item and Group look entries up by id in the flat
 * item list and the raw group list. The raw lists keep the hidden items and the bundle group that
 * the shown lists leave out. The second test writes cached Stores and StoresOverride files, and
 * the values read afterwards come from those files rather than the shipped ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The shop config as Singleton loads it (Stores, StoresOverride, new ranges, hidden items, bundles).</summary>
public class ShopConfigTests : GameTest
{
    /// <summary>
    /// The cast runs on whatever Find returns, so a missing id gives null rather than throwing; the
    /// unknown-id check relies on this.
    /// </summary>
    private static T Item<T>(string id) where T : ShopConfigItem
    {
        return (T)Singleton.ShopConfig.items.Find(x => x.id == id);
    }

    private static ShopConfigGroup Group(string id)
    {
        return Singleton.ShopConfig.rawGroups.Find(g => g.id == id);
    }

    [Fact]
    public void ShopJoinsStoresWithItsOverrideNewRangesHiddenEntriesAndBundleContents()
    {
        Dictionary<string, Type> kinds = new Dictionary<string, Type>
        {
            { "weapon_sniper", typeof(WeaponShopItem) }, { "upgrade_scope", typeof(WeaponUpgradeShopItem) },
            { "armor_light", typeof(ArmorShopItem) }, { "grenade_frag", typeof(GrenadeShopItem) },
            { "throwing_knife", typeof(ThrowingKnifeShopItem) }, { "reactix", typeof(ReactixShopItem) },
            { "medkit", typeof(MedkitShopItem) }, { "bundle_starter", typeof(BundleShopItem) },
            { "direct_armor_heavy", typeof(DirectShopItem) }, { "soft_pack_small", typeof(CurrencyShopItem) },
        };
        foreach (KeyValuePair<string, Type> kind in kinds)
        {
            // Each id must come out as the listed item subclass.
            Assert.IsType(kind.Value, Item<ShopConfigItem>(kind.Key));
        }

        WeaponShopItem sniper = Item<WeaponShopItem>("weapon_sniper");
        Assert.Equal(6000f, sniper.oldPrice);
        Assert.True(sniper.isOnSale);

        // Gauss costs 120 in hard currency against an old price of 150. The group's raw reference
        // must point at the very same item object.
        WeaponShopItem gauss = Item<WeaponShopItem>("weapon_gauss");
        Assert.Equal(120f, gauss.price);
        Assert.Equal(150f, gauss.oldPrice);
        Assert.Equal("hard", gauss.currency);
        Assert.Same(gauss, Group("weapons").rawItemRefs.Find(r => r.item.id == "weapon_gauss").item);
        MedkitShopItem medkit = Item<MedkitShopItem>("medkit");
        Assert.Equal(200f, medkit.price);
        Assert.Equal(1, medkit.amount);
        Assert.Equal("+25% BONUS", Item<CurrencyShopItem>("hard_pack_large").saleDescription);
        Assert.Equal(400f, Item<CurrencyShopItem>("hard_pack_large").amount);

        // Unlock levels in the groups: 1, 2, 3, 5, 8.
        Assert.Equal(1, Item<InventoryShopItem>("weapon_pistol").newUntilLevel);
        Assert.Equal(3, Item<InventoryShopItem>("armor_light").newUntilLevel);
        Assert.Equal(5, sniper.newUntilLevel);
        Assert.Equal(8, gauss.newUntilLevel);
        // The red gauss is instead new without an end level.
        Assert.True(Item<InventoryShopItem>("weapon_gauss_red").newUntilEnd);

        // The bundle group is left out of the shown groups and the hidden red gauss out of the
        // shown weapons. The bundle still lists its four items in order.
        Assert.DoesNotContain(Singleton.ShopConfig.groups, g => g.id == "bundle_starter");
        Assert.DoesNotContain(Group("weapons").itemRefs, r => r.item.id == "weapon_gauss_red");
        Assert.Equal(new[] { "weapon_sniper", "upgrade_scope", "grenade_frag", "medkit" },
            Item<BundleShopItem>("bundle_starter").ItemRefs.ConvertAll(r => r.item.id));
    }

    [Fact]
    public void CachedConfigsWinOverridesKeepWhatTheyOmitAndAPurchasedHiddenItemShowsAfterReload()
    {
        string stores = File.ReadAllText(Path.Combine(Application.dataPath, "Configs/XML/Stores.xml"));
        Directory.CreateDirectory(Path.GetDirectoryName(Utils.GetConfigsCachePath("Stores")));
        // The cached Stores is the shipped file with 1500 prices turned into 1400, so
        // weapon_assault reading 1400 proves the cache was used.
        File.WriteAllText(Utils.GetConfigsCachePath("Stores"), stores.Replace("price=\"1500\"", "price=\"1400\""));
        File.WriteAllText(Utils.GetConfigsCachePath("StoresOverride"),
            "<storesOverride><inventoryItem id=\"weapon_sniper\" price=\"4000\"/><inventoryItem id=\"no_such_item\" price=\"1\"/>"
            + "<grenadeItem id=\"grenade_flash\" price=\"350\"/></storesOverride>");

        Assert.Equal(1400f, Item<InventoryShopItem>("weapon_assault").price);
        WeaponShopItem sniper = Item<WeaponShopItem>("weapon_sniper");
        // The override sets only the price, so oldPrice, saleText and gameId keep their Stores
        // values. An unknown id adds nothing, and grenade_flash keeps its amount of 3.
        Assert.Equal(4000f, sniper.price);
        Assert.Equal(6000f, sniper.oldPrice);
        Assert.Equal("SALE", sniper.saleText);
        Assert.Equal("3", sniper.gameId);
        // The cached override omits weapon_gauss, so gauss keeps 150 instead of the 120 seen in
        // the other test.
        Assert.Equal(150f, Item<InventoryShopItem>("weapon_gauss").price);
        Assert.Null(Item<ShopConfigItem>("no_such_item"));
        GrenadeShopItem flashbangs = Item<GrenadeShopItem>("grenade_flash");
        Assert.Equal(350f, flashbangs.price);
        Assert.Equal(3, flashbangs.amount);

        // Buying weapon 5 and reloading level 0 must make weapon_gauss_red appear in the shown
        // weapons group.
        Singleton.WeaponManager.GetWeaponById(5).Purchase();
        Application.LoadLevel(0);
        Run(1);
        Assert.Contains(Group("weapons").itemRefs, r => r.item.id == "weapon_gauss_red");
    }
}
