using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The magazines of the Weapons config.
/// </summary>
public class MagazineManager : MonoBehaviour
{
    private readonly List<Magazine> _magazines = new List<Magazine>();

    private void Awake()
    {
        foreach (XmlNode node in WeaponManager.LoadConfigNodes("magazines/magazine"))
        {
            _magazines.Add(new Magazine(node));
        }
    }
}
