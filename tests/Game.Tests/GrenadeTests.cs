/*
 * Checks grenades end to end, from the player controller to the grenade pool. A world with a
 * camera, a player turned to face +x and two units is built, a grenade is thrown and simulated
 * frames are run until its fuse runs down. Explosions are counted from the engine log, so each
 * assertion about a blast reads the log rather than grenade state. The second test drains each
 * pool type by repeated GetGrenade calls to find where prebuilt items end and overflow items
 * begin.
 */
using UnityEngine;
using Xunit;

/// <summary>The player's grenades, thrown from the player controller, and their pool.</summary>
public class GrenadeTests : GameTest
{
    /// <summary>
    /// Places a bare Unit on the x axis, the way the player faces after its 90 degree yaw, so x is
    /// its distance from the player's origin position.
    /// </summary>
    private static Unit UnitAt(float x)
    {
        Unit unit = new GameObject("e").AddComponent<Unit>();
        unit.transform.position = new Vector3(x, 0f, 0f);
        return unit;
    }

    private static int Explosions()
    {
        // Counts log lines rather than reading grenade state, so any second blast, from this
        // grenade or another, would raise the count.
        return Engine.Log.FindAll(line => line.StartsWith("Explosion at")).Count;
    }

    [Fact]
    public void AThrownGrenadeFliesThePlayersWayBlowsWhenItsFuseRunsDownHurtsTheUnitsNearAndGoesBackToThePool()
    {
        new GameObject("Camera").AddComponent<Camera>();
        GameObject player = new GameObject("Player");
        // A 90 degree yaw turns the player's forward from +z to +x, which is why the throw
        // velocity is checked on x.
        player.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        player.AddComponent<PlayerController>();
        // Two grenades of id 1, so one throw leaves a count of 1 to check.
        Singleton.Player.AddGrenades("1", 2);
        Unit near = UnitAt(3f);
        Unit far = UnitAt(20f);

        Transform grenade = World.PlayerController.ThrowGrenade().transform;
        Assert.Equal("FragGrenade(Clone)", grenade.name);
        Assert.Equal(1, Singleton.Player.GetGrenadesCount("1"));
        Assert.Null(grenade.parent);
        Assert.False(grenade.gameObject.rigidbody.isKinematic);
        Assert.Equal(10f, grenade.gameObject.rigidbody.velocity.x, 3);

        // Stops two frames short of the fuse, counted in frames with the fraction truncated; for a
        // 3 s delay and a 1/30 s frame that is 90 - 2 = 88 frames, and the Run(4) below crosses
        // the fuse.
        Run((int)(Singleton.CommonConfig.PlayerGrenadeDelay / Frame) - 2);
        Assert.Equal(0, Explosions());
        Assert.True(World.PeaceTime);
        Run(4);
        Assert.Equal(1, Explosions());
        Assert.True(LogHas("Sound: play FragGrenadeExplosion"));
        Assert.False(World.PeaceTime);
        Assert.True(near.IsNeutralized());
        Assert.Equal(100f, far.HP);
        // After exploding, the grenade is reparented under the pool object and deactivated, which
        // is how it goes back for reuse.
        Assert.Same(World.Grenades.transform, grenade.parent);
        Assert.False(grenade.gameObject.active);
        // The spent grenade no longer answers the Singleton's show event.
        Singleton.Instance.test?.Invoke();
        Assert.False(grenade.gameObject.active);

        Singleton.Player.SetCurrentGrenadeID("2");
        // With id 2 selected and none held, ThrowGrenade returns null, and no explosion follows
        // even after 300 frames.
        Assert.Null(World.PlayerController.ThrowGrenade());
        Run(300);
        Assert.Equal(1, Explosions());
        Assert.Equal(0, Singleton.Player.GetGrenadesCount("2"));

        // Thrown at a world point, it flies straight there whichever way the thrower faces.
        HandGrenade aimed = new FragGrenade(Singleton.GrenadesManager.GetGrenadeTypeByID("1"));
        // Load must come before Throw so the grenade has an object; the expected velocity is the
        // given point itself, not the player's +x facing.
        aimed.Load();
        aimed.Throw(player.transform, new Vector3(0f, 0f, 5f));
        Assert.Equal(new Vector3(0f, 0f, 5f), aimed.transform.gameObject.rigidbody.velocity);
    }

    [Fact]
    public void ThePoolPrebuildsEachTypeThenBuildsOverflowOnesThatReleaseDestroysWhileReleasedPooledOnesComeBack()
    {
        // After the first flashbang, the loop takes 2 more flashbangs, 3 fragmentation and 10
        // rockets from the prebuilt stock; the next call for each type is an overflow item with
        // NotInPool set.
        GrenadesPool pool = World.Grenades;
        GrenadePoolItem first = pool.GetGrenade(GrenadesPool.GrenadeType.Flashbang);
        Assert.Equal("Flashbang(Clone)", first.GrenadeObject.name);
        Assert.True(first.GrenadeObject.active);
        foreach (var kind in new[] { (GrenadesPool.GrenadeType.Flashbang, 2), (GrenadesPool.GrenadeType.Fragmentation, 3), (GrenadesPool.GrenadeType.Rocket, 10) })
        {
            for (int i = 0; i < kind.Item2; i++)
            {
                Assert.False(pool.GetGrenade(kind.Item1).NotInPool);
            }
            Assert.True(pool.GetGrenade(kind.Item1).NotInPool);
        }

        GrenadePoolItem extra = pool.GetGrenade(GrenadesPool.GrenadeType.Flashbang);
        // Releasing the overflow item destroys its object, while the pooled one is kept; Unity
        // destroys at the end of the frame, hence Run(1) before the check.
        pool.Release(extra);
        pool.Release(first);
        Run(1);
        // Unity's overloaded == reports a destroyed object as null, which a plain reference check
        // would not.
        Assert.True(extra.GrenadeObject == null);
        Assert.Same(first, pool.GetGrenade(GrenadesPool.GrenadeType.Flashbang));
        // The returned flashbang has been handed out again, so the next request is once more an
        // overflow.
        Assert.True(pool.GetGrenade(GrenadesPool.GrenadeType.Flashbang).NotInPool);
    }
}
