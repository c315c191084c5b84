using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The magazines of the Weapons config, one object per id.
/// </summary>
public class MagazineManager : MonoBehaviour
{
    private readonly Dictionary<int, Magazine> _magazines = new Dictionary<int, Magazine>();

    private void Awake()
    {
        foreach (XmlNode node in WeaponManager.LoadConfigNodes("magazines/magazine"))
        {
            Magazine magazine = new Magazine(node);
            _magazines[magazine.Id] = magazine;
        }
    }

    /// <summary>
    /// Null for an unknown id.
    /// </summary>
    public Magazine GetMagazineById(int id)
    {
        Magazine magazine;
        _magazines.TryGetValue(id, out magazine);
        return magazine;
    }
}
