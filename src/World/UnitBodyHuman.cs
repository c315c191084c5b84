/// <summary>
/// A human unit's body, with the human animations.
/// </summary>
public class UnitBodyHuman : UnitBody
{
    public UnitBodyHuman(Unit unit) : base(unit)
    {
    }

    /// <summary>
    /// Plays the alert animation and returns its name, which its completion reports.
    /// </summary>
    public string Alert()
    {
        Play(_unit.AlertAnimation, _unit.AlertAnimationLength);
        return _unit.AlertAnimation;
    }
}
