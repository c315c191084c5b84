/*
 * Reads melee weapons and magazines as their managers build them from config. It then checks how a
 * melee weapon's use count, kept on the player, drives the weapon's durability and the player's
 * current melee weapon. Loading and releasing resources shows that the animation object is
 * instantiated and later destroyed.
 */
using UnityEngine;
using Xunit;

/// <summary>The melee kill weapons of the Weapons config, their uses on the player, and magazines.</summary>
public class MeleeTests : GameTest
{
    [Fact]
    public void MeleeWeaponsComeFromTheConfigCountTheirUsesOnThePlayerAndLoadTheirResources()
    {
        MeleeKillWeapon knife = Singleton.WeaponManager.FirstMeleeKillWeapon();
        MeleeKillWeapon machete = Singleton.WeaponManager.GetMeleeWeaponById("machete");
        Assert.Equal("knife", knife.Id);
        Assert.Same(knife, Singleton.Player.CurrMeleeKillWeapon);
        // The default knife reports -1 durability, unlike weapons with counted uses.
        Assert.Equal(-1f, knife.Durability);
        Assert.Equal(5, machete.MaxUsesCount);
        Assert.Equal(1f, machete.MeleeKillInfo.Offset);

        machete.SetCount(4);
        Singleton.Player.SetMeleeKillWeaponId("machete");
        // From 4 uses, taking one leaves 3; durability is uses over MaxUsesCount, 3 / 5 = 0.6.
        machete.AddCount(-1);
        Assert.Equal(3, Singleton.Player.GetMeleeWeaponUsesCount("machete"));
        Assert.Equal(0.6f, machete.Durability, 4);
        Assert.Equal(150, Singleton.Player.MeleePower);
        // At 0 uses, durability is 0 and the player falls back to the first melee weapon, the
        // knife.
        machete.AddCount(-3);
        Assert.Equal(0f, machete.Durability);
        Assert.Same(knife, Singleton.Player.CurrMeleeKillWeapon);

        machete.LoadResources();
        GameObject animation = machete.AnimationObject;
        Assert.Equal("Machete(Clone)", animation.name);
        Assert.Equal("machete_kill", machete.KillSound.name);
        machete.ReleaseResources();
        // Destroy takes effect at the end of the frame, after which Unity's == reports the object
        // as null.
        Run(1);
        Assert.True(animation == null);
    }

    [Fact]
    public void TheMagazinesComeFromTheConfigWithTheOptionalAttributesEmptyWhenAbsent()
    {
        Magazine rifle = Singleton.MagazineManager.GetMagazineById(2);
        Assert.Equal(2, rifle.Id);
        Assert.Equal("RifleMagazine", rifle.DummyName);
        Assert.Equal(30, rifle.Capacity);
        Assert.Equal("500", rifle.Price);
        Assert.Equal(5, rifle.Power);
        Assert.Equal("+10", rifle.CapacityParam);

        Magazine pistol = Singleton.MagazineManager.GetMagazineById(1);
        // A magazine without the optional attributes reads 0 power and an empty prefab string.
        Assert.Equal(0, pistol.Power);
        Assert.Equal("", pistol.FullPrefab);
    }
}
