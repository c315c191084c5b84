/*
 * Tests the Player profile across a save and a reboot: values are changed, scene 0 is reloaded and
 * the new Player is compared with the old values. StorageManagerCached.Reload drops whatever was
 * cached but not yet flushed, which is how the tests tell immediate writes from cached ones. Other
 * tests check clamping at zero, the XP to level mapping, reactix time scaling and migration, and
 * the shop lookups.
 */
using UnityEngine;
using Xunit;

/// <summary>The player's profile and economy, kept in the save.</summary>
public class PlayerTests : GameTest
{
    private const string SeenEndlessKey = "Endless.HasSeenEndlessOnUnlockLevel";

    /// <summary>
    /// One frame rebuilds the boot scene and its Singleton, and a second lets the new Player finish
    /// starting up.
    /// </summary>
    private static Player Reboot()
    {
        Application.LoadLevel(0);
        Run(1);
        Player player = Singleton.Player;
        Run(1);
        return player;
    }

    [Fact]
    public void ProfileSurvivesASaveAndABootSceneReload()
    {
        Player p = Singleton.Player;
        Run(1);
        int soft = p.SoftCurrency + 250;
        int hard = p.HardCurrency + 5;
        Weapon sniper = Singleton.WeaponManager.GetWeaponById(3);
        p.AddSoftCurrency(250, Player.CurrencySource.Cheats);
        p.AddHardCurrency(5, Player.CurrencySource.IAP);
        p.AddXp(300);
        p.AddScore(EndLessMissionType.Ground, 40);
        p.AddScore(EndLessMissionType.Sniper, 70);
        // Resetting zeroes the current score but keeps 70 as the best.
        p.ResetScore(EndLessMissionType.Sniper);
        sniper.Purchase();
        p.PrimaryWeapon = sniper;
        p.SetMeleeWeaponsCount("machete", 4);
        p.SetMeleeKillWeaponId("machete");
        p.SetArmorsCount("armor_light", 2);
        p.SetCurrentArmorId("armor_light");
        p.AddGrenades("2", 3);
        p.SetCurrentGrenadeID("2");
        p.ChangeReactixCount(2);
        p.AddMedkits(1);
        p.ThrowingKnivesAmount = 7;
        Engine.Pause(true);
        // The next run reads the save file, not what is still in memory.
        StorageManagerCached.Reload();

        // A new Player object whose values come back from the save.
        Player q = Reboot();
        Assert.NotSame(p, q);
        Assert.Equal(soft, q.SoftCurrency);
        Assert.Equal(hard, q.HardCurrency);
        Assert.Equal(300, q.XP);
        // 300 XP is level 3, with levels reached at 100 and 250 XP, as noted below.
        Assert.Equal(3, q.Level);
        Assert.Equal(40, q.GetScore(EndLessMissionType.Ground));
        Assert.Equal(0, q.GetScore(EndLessMissionType.Sniper));
        Assert.Equal(70, q.GetBestScore(EndLessMissionType.Sniper));
        Assert.Equal(3, q.PrimaryWeapon.Id);
        Assert.Equal(1, q.SecondaryWeapon.Id);
        Assert.Equal("machete", q.CurrMeleeKillWeapon.Id);
        Assert.Equal(4, q.GetMeleeWeaponUsesCount("machete"));
        Assert.Equal("armor_light", q.CurrArmor.Id);
        Assert.Equal(2, q.CurrArmor.UsesCount);
        Assert.Equal("2", q.CurrentGrenade.ID);
        Assert.Equal(3, q.GetCurrentGrenadesCount());
        Assert.Equal(2, q.GetReactixAmount());
        Assert.Equal(1, q.MedkitsAmount);
        Assert.Equal(7, q.ThrowingKnivesAmount);
    }

    [Fact]
    public void AWriteGoesToTheSaveAtOnceACachedOneOnlyAtFlushAndBothReadBack()
    {
        Player p = Singleton.Player;
        int soft = p.SoftCurrency;
        int hard = p.HardCurrency;
        // The hard currency from IAP is written at once, while the soft currency from cheats is
        // only cached.
        p.AddHardCurrency(5, Player.CurrencySource.IAP);
        p.AddSoftCurrency(5, Player.CurrencySource.Cheats);

        // A reboot without Reload still sees both amounts, because the cache is kept.
        p = Reboot();
        Assert.Equal(hard + 5, p.HardCurrency);
        Assert.Equal(soft + 5, p.SoftCurrency);

        // Reload discards the unflushed soft amount, so only the hard one comes back.
        StorageManagerCached.Reload();
        p = Reboot();
        Assert.Equal(hard + 5, p.HardCurrency);
        Assert.Equal(soft, p.SoftCurrency);
    }

    [Fact]
    public void CountsStopAtZeroTheLevelFollowsXPUpToTheLastAndAnEndlessUnlockLevelClearsTheSeenFlag()
    {
        Player p = Singleton.Player;
        // Reducing by more than is held, or setting a negative count, clamps each value to 0.
        p.ReduceSoftCurrency(p.SoftCurrency + 10);
        p.ReduceHardCurrency(p.HardCurrency + 10);
        p.ThrowingKnivesAmount = -2;
        p.SetGrenadesCount("1", -4);
        p.SetArmorsCount("armor_heavy", -1);
        p.SetMeleeWeaponsCount("machete", 2);
        p.SetMeleeKillWeaponId("machete");
        // At 0 uses the machete stops being current, and the knife takes its place.
        p.SetMeleeWeaponsCount("machete", -1);
        Assert.Equal(0, p.SoftCurrency);
        Assert.Equal(0, p.HardCurrency);
        Assert.Equal(0, p.ThrowingKnivesAmount);
        Assert.Equal(0, p.GetGrenadesCount("1"));
        Assert.Equal(0, p.GetArmorUsesCount("armor_heavy"));
        Assert.Equal(0, p.GetMeleeWeaponUsesCount("machete"));
        Assert.Equal("knife", p.CurrMeleeKillWeapon.Id);

        // CommonConfigs: level 2 at 100 XP, 3 (DynamicConfig's endless ground unlock) at 250.
        StorageManagerCached.WriteCached(SeenEndlessKey, true);
        // The seen flag survives reaching level 2 and is cleared only at the endless unlock level.
        p.AddXp(100);
        Assert.Equal(2, p.Level);
        Assert.True(StorageHelper.ReadBool(SeenEndlessKey, false));
        p.AddXp(150);
        Assert.Equal(DynamicConfig.EndlessGroundLevelLock, p.Level);
        Assert.False(StorageHelper.ReadBool(SeenEndlessKey, true));
        // However much XP is added, the level stops at the last level.
        p.AddXp(1000000);
        Assert.Equal(Singleton.Progress.GetLevelCount(), p.Level);

        p.HP = 50;
        // HPNormalized divides by a maximum of 100, so 50 HP gives 0.5.
        Assert.Equal(0.5f, p.HPNormalized);
        p.OnGameplayEnd();
        Assert.Equal(0f, p.HP);
    }

    [Fact]
    public void ReactixSlowsTimeStacksItsSecondsAndEndsInRealTimeAndTheOldSaveMovesOnce()
    {
        // An old-format save, a dictionary under the reactix key, is migrated on first read into a
        // count of 2.
        XmlDictionary<int, int> oldSave = new XmlDictionary<int, int>();
        oldSave[10] = 2;
        StorageManagerCached.Write("Player.ReactixAmount", oldSave);
        Player p = Singleton.Player;
        Assert.Equal(2, p.GetReactixAmount());

        int stops = 0;
        p.AddOnStopUsingReactixDelegate(() => { stops++; p.StopUsingReactix(); });
        // Three starts leave the count at 0, not below, and slow time to 0.2.
        p.StartUsingReactix(1, false);
        p.StartUsingReactix(1, false);
        p.StartUsingReactix(1, false);
        Assert.Equal(0.2f, Time.timeScale);
        Assert.Equal(0, p.GetReactixAmount());
        // The end is timed in real time despite the 0.2 time scale; the stop falls between frames
        // 54 and 63, then the scale returns to 1.
        Run(54);
        Assert.Equal(0, stops);
        Run(9);
        Assert.Equal(1, stops);
        Assert.Equal(1f, Time.timeScale);

        // After a reboot the count is still 0, so the old save is not migrated a second time.
        Assert.Equal(0, Reboot().GetReactixAmount());
    }

    [Fact]
    public void MiscellaneousLookupsMatchByPartOfTheIdExceptBundles()
    {
        Player p = Singleton.Player;
        // A lookup matches on part of the id, so "currency_offers" finds "currency"; a bundle
        // needs its exact id, and "melee" finds no group.
        Assert.Equal("currency", p.FindShopGroup("currency_offers").Id);
        Assert.Equal("hard", p.FindCurrencyInfo("hard_pack_small").Id);
        Assert.Equal("medkit", p.FindConsumableInfo("medkit_pack").Id);
        Assert.Equal("armor", p.FindWkRedirectInfo("armor_slot").ToGroup);
        Assert.True(p.FindWkRedirectInfo("primary_slot").ShouldShowGroups);
        Assert.Null(p.FindShopGroup("melee"));
        Assert.Equal("STARTER BUNDLE", p.FindBundleInfo("bundle_starter").NameId);
        Assert.Null(p.FindBundleInfo("bundle_starter_2"));
    }
}
