/*
 * Checks the gauss gun's shot along a ray from the origin with 40 damage. Every live unit whose
 * chest lies within the radius passed as Shot's last argument loses 40 HP, and the gun shows one
 * shot effect plus one hit effect per unit hit, all as its own children. Units are placed by their
 * chest, 1.3 above the feet. The second test covers the red variant's name and effect prefabs, the
 * radius boundary, and a dead unit on the line that must not be hit.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The gauss gun's shot through every live enemy near its line, and its effects.</summary>
public class GaussGunTests : GameTest
{
    /// <summary>A unit whose chest (1.3 above its feet) is at x, 0, z.</summary>
    private static Unit UnitWithChestAt(float x, float z)
    {
        Unit unit = new GameObject("e").AddComponent<Unit>();
        // Feet at y -1.3 put the chest at y 0, level with the ray, so for a forward ray only x
        // sets the distance to the line; e.g. x 0.4 lies inside a radius of 0.5.
        unit.transform.position = new Vector3(x, -1.3f, z);
        return unit;
    }

    private static List<Transform> ActiveChildren(GaussGun gun, string name)
    {
        List<Transform> found = new List<Transform>();
        for (int i = 0; i < gun.transform.childCount; i++)
        {
            Transform child = gun.transform.GetChild(i);
            if (child.name == name && child.gameObject.active)
            {
                found.Add(child);
            }
        }
        return found;
    }

    private static HitParams Along(Vector3 direction)
    {
        HitParams hit = new HitParams();
        hit.HitRay = new Ray(Vector3.zero, direction);
        // 40 damage takes a unit from its 100 HP to 60.
        hit.Damage = 40f;
        return hit;
    }

    [Fact]
    public void AShotHitsEveryLiveEnemyWhoseChestIsWithinROfItsLineAndShowsItsEffects()
    {
        GaussGun gun = GaussGun.Create(Weapon.EType.CHAIN);
        Run(1);
        Assert.Equal("GaussGun", gun.name);
        Unit onLine = UnitWithChestAt(0f, 10f);
        Unit near = UnitWithChestAt(0.4f, 20f);
        Unit off = UnitWithChestAt(1f, 5f);
        Transform muzzle = new GameObject("Muzzle").transform;

        // onLine at x 0 and near at x 0.4 are within 0.5 of the z axis and are hit; off at x 1 is
        // not. Shot is expected to return true here.
        Assert.True(gun.Shot(Along(Vector3.forward), muzzle, 0.5f));
        Assert.Equal(60f, onLine.HP);
        Assert.Equal(60f, near.HP);
        Assert.Equal(100f, off.HP);
        Transform shot = Assert.Single(ActiveChildren(gun, "GaussGunShotFX(Clone)"));
        Assert.All(shot.gameObject.GetComponentsInChildren<ParticleSystem>(false), ps => Assert.True(ps.isPlaying));
        Assert.Equal(2, ActiveChildren(gun, "GaussGunHitFX(Clone)").Count);
        Assert.Contains(ActiveChildren(gun, "GaussGunHitFX(Clone)"), fx => Vector3.Distance(fx.position, new Vector3(0.4f, 0f, 20f)) < 0.001f);

        // After 30 frames, one second, both kinds of effect are expected to be deactivated.
        Run(30);
        Assert.Empty(ActiveChildren(gun, "GaussGunShotFX(Clone)"));
        Assert.Empty(ActiveChildren(gun, "GaussGunHitFX(Clone)"));
        // An upward ray passes more than 5 from every chest (off is sqrt(1 + 25) away), so nothing
        // is hit, Shot returns false and HP stays at 60.
        Assert.False(gun.Shot(Along(Vector3.up), muzzle, 0.5f));
        Assert.Equal(60f, onLine.HP);
    }

    [Fact]
    public void TheRedGunsCylinderTakesChestsUpToRButNoDeadEnemy()
    {
        GaussGun gun = GaussGun.Create(Weapon.EType.CHAIN_RED);
        Run(1);
        // 0.49 and 0.51 sit just inside and just outside the 0.5 radius.
        Unit edge = UnitWithChestAt(0.49f, 10f);
        Unit outside = UnitWithChestAt(0.51f, 10f);
        Unit dead = UnitWithChestAt(0f, 15f);
        // At 0.5 HP, the 40-damage hit through OnHit leaves this unit dead before the shot.
        // Although it lies on the line, it gets no hit effect, so the single hit effect belongs to
        // edge.
        dead.HP = 0.5f;
        dead.OnHit(Along(Vector3.forward));

        Assert.True(gun.Shot(Along(Vector3.forward), new GameObject("Muzzle").transform, 0.5f));
        Assert.Equal("GaussGunRed", gun.name);
        Assert.Equal(60f, edge.HP);
        Assert.Equal(100f, outside.HP);
        Assert.Single(ActiveChildren(gun, "GaussGunShotFXRed(Clone)"));
        Assert.Single(ActiveChildren(gun, "GaussGunHitFXRed(Clone)"));
    }
}
