using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The grenade kinds of the Weapons config, one object per id.
/// </summary>
public class GrenadesManager : MonoBehaviour
{
    private readonly Dictionary<string, GrenadeType> _types = new Dictionary<string, GrenadeType>();

    private void Awake()
    {
        foreach (XmlNode node in WeaponManager.LoadConfigNodes("grenades/grenade"))
        {
            GrenadeType type = new GrenadeType(node);
            _types[type.ID] = type;
        }
    }

    /// <summary>
    /// Null for an unknown id.
    /// </summary>
    public GrenadeType GetGrenadeTypeByID(string id)
    {
        GrenadeType type;
        _types.TryGetValue(id, out type);
        return type;
    }
}
