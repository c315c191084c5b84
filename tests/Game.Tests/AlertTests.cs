/*
 * Runs the alert executor on the mind of a unit that is walking, and checks its effects on the
 * unit and on the world's peace time.
 */
using NAI;
using UnityEngine;
using Xunit;

/// <summary>A unit's mind running the alert executor.</summary>
public class AlertTests : GameTest
{
    /// <summary>
    /// Puts a navigation node 100 units along z, orders the unit to it and runs one frame, so the
    /// unit is returned mid-walk and off the origin.
    /// </summary>
    private static Unit WalkingUnit()
    {
        Unit unit = new GameObject("e").AddComponent<Unit>();
        NavigationNode far = new GameObject("Far").AddComponent<NavigationNode>();
        far.transform.position = new Vector3(0f, 0f, 100f);
        unit.GetNavi().MoveTo(far);
        Run(1);
        return unit;
    }

    [Fact]
    public void AlertMarksAndStopsTheUnitAndEndsPeaceTimeWhenTheAlertAnimationCompletes()
    {
        Unit unit = WalkingUnit();
        Vector3 stopped = unit.transform.position;
        Assert.True(stopped.z > 0f);

        UnitMind mind = unit.GetMind();
        mind.Run(new AlertExecutor(mind));
        Assert.True(unit.IsAlerted);
        // Peace time is still on after 25 frames and off after 6 more, so the alert animation
        // completes within that window while the unit holds still.
        Run(25);
        Assert.Equal(stopped, unit.transform.position);
        Assert.True(World.PeaceTime);
        Run(6);
        Assert.False(World.PeaceTime);
    }

    [Fact]
    public void AnotherAnimationCompletingDoesNotFinishTheAlert()
    {
        Unit unit = WalkingUnit();
        UnitMind mind = unit.GetMind();
        mind.Run(new AlertExecutor(mind));
        // An animation named reload completing does not end the alert, so peace time stays on even
        // after 100 damage neutralizes the unit.
        mind.OnAnimationComplete(false, "reload");
        unit.OnHit(new HitParams { Damage = 100f });
        Run(60);
        Assert.True(unit.IsNeutralized());
        Assert.True(World.PeaceTime);
    }
}
