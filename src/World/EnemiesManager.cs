using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The enemies of the scene.
/// </summary>
public class EnemiesManager
{
    /// <summary>
    /// A new list of the active units that are neither neutralized nor dying.
    /// </summary>
    public IEnumerable<Unit> LiveUnits
    {
        get
        {
            List<Unit> units = new List<Unit>();
            foreach (Unit unit in Object.FindObjectsOfType(typeof(Unit)))
            {
                if (!unit.IsNeutralized() && !unit.IsDuringNeutralization)
                {
                    units.Add(unit);
                }
            }
            return units;
        }
    }
}
