using UnityEngine;

/// <summary>
/// A unit's body: where its chest is and which animation it plays. Animations run for their
/// length in frame time; Advance reports the one that has just completed.
/// </summary>
public class UnitBody
{
    protected readonly Unit _unit;
    private string _animation;
    private float _animationTimeLeft;

    public UnitBody(Unit unit)
    {
        _unit = unit;
    }

    public Vector3 ChestPosition
    {
        get { return _unit.transform.position + _unit.transform.rotation * _unit.ChestOffset; }
    }

    /// <summary>
    /// Starts an animation, replacing the current one (which then never completes).
    /// </summary>
    public void Play(string animName, float length)
    {
        _animation = animName;
        _animationTimeLeft = length;
    }

    /// <summary>
    /// Returns the name of the animation that completed during dt, or null.
    /// </summary>
    public string Advance(float dt)
    {
        if (_animation == null)
        {
            return null;
        }
        _animationTimeLeft -= dt;
        if (_animationTimeLeft > 0)
        {
            return null;
        }
        string completed = _animation;
        _animation = null;
        return completed;
    }
}
