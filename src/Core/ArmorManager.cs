using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The armors of the Weapons config, one object per id.
/// </summary>
public class ArmorManager : MonoBehaviour
{
    private readonly Dictionary<string, Armor> _armors = new Dictionary<string, Armor>();

    private void Awake()
    {
        foreach (XmlNode node in WeaponManager.LoadConfigNodes("armors/armor"))
        {
            Armor armor = new Armor(node);
            _armors[armor.Id] = armor;
        }
    }

    /// <summary>
    /// Null for an unknown or empty id.
    /// </summary>
    public Armor GetArmorById(string id)
    {
        Armor armor;
        _armors.TryGetValue(id, out armor);
        return armor;
    }
}
