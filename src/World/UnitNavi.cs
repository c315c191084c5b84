/*
 * MoveTo replaces any earlier target; Unit calls Advance each unpaused frame and Stop on
 * neutralization, freezing the unit in place.
 */
using UnityEngine;

/// <summary>
/// Moves a unit between navigation nodes at the unit's Speed. CurrentNode is the last node reached.
/// </summary>
public class UnitNavi
{
    private readonly Unit _unit;
    private NavigationNode _target;

    public UnitNavi(Unit unit)
    {
        _unit = unit;
    }

    public NavigationNode CurrentNode { get; private set; }

    public void MoveTo(NavigationNode node)
    {
        _target = node;
    }

    public void Stop()
    {
        _target = null;
    }

    public void Advance(float dt)
    {
        if (_target == null)
        {
            return;
        }
        Vector3 toTarget = _target.transform.position - _unit.transform.position;
        float step = _unit.Speed * dt;
        // Once the distance fits this frame's step, the unit lands exactly on the node; e.g. Speed
        // 2 and dt 0.5 give step 1, so a node 0.8 away is reached and the target is cleared.
        if (toTarget.magnitude > step)
        {
            _unit.transform.position = _unit.transform.position + toTarget.normalized * step;
            return;
        }
        _unit.transform.position = _target.transform.position;
        CurrentNode = _target;
        _target = null;
    }
}
