using UnityEngine;
using Xunit;

/// <summary>The throwing knife, shown in the hand by its holder and thrown at a unit's chest.</summary>
public class KnifeTests : GameTest
{
    private Knife _knife;
    private GameObject _knifeObject;

    /// <summary>Loads the knife into a hand and shows it there, as its holder does before a throw.</summary>
    private void KnifeInHand()
    {
        Transform hand = new GameObject("Hand").transform;
        _knife = new Knife();
        _knife.Load();
        _knife.BindTo(hand);
        _knifeObject = hand.GetChild(0).gameObject;
        Assert.False(_knifeObject.active);
        _knife.Show();
    }

    /// <summary>Frames in which the holder updates the knife, as it does each frame.</summary>
    private void Fly(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Run(1);
            _knife.Update();
        }
    }

    private static Unit UnitAt(float z)
    {
        Unit unit = new GameObject("e").AddComponent<Unit>();
        unit.transform.position = new Vector3(0f, 0f, z);
        return unit;
    }

    [Fact]
    public void TheKnifeSpinsStraightToTheUnitsChestAndNeutralizesItOnArrival()
    {
        KnifeInHand();
        Unit unit = UnitAt(10f);
        _knife.ThrowTo(unit);
        Vector3 aimedUp = _knifeObject.transform.rotation * Vector3.up;

        Fly(1);
        Assert.Equal(20f / 30f, _knifeObject.transform.position.magnitude, 3);
        Assert.True(Vector3.Angle(aimedUp, _knifeObject.transform.rotation * Vector3.up) > 90f);
        Assert.False(unit.IsNeutralized());
        Fly(15);
        Assert.True(unit.IsNeutralized());
        Assert.True(LogHas("Knife hit e, neutralized"));
        Assert.False(_knifeObject.active);
    }

    [Fact]
    public void ANeutralizedTargetCancelsTheThrowAndOneNeutralizedInFlightIsNotHitAgain()
    {
        KnifeInHand();
        Unit dead = UnitAt(10f);
        dead.HP = 1f;
        dead.OnBlow(new HitParams { Damage = 5f });
        _knife.ThrowTo(dead);
        Assert.False(_knifeObject.active);
        Assert.Null(_knifeObject.GetComponent<LinearMoverBehaviour>());

        Unit unit = UnitAt(10f);
        _knife.Show();
        _knife.ThrowTo(unit);
        Fly(5);
        unit.OnBlow(new HitParams { Damage = 100f });
        Fly(15);
        Assert.False(LogHas("Knife hit"));
        Assert.False(_knifeObject.active);
    }
}
