using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The firearms and melee kill weapons of the Weapons config, one object per id.
/// </summary>
public class WeaponManager : MonoBehaviour
{
    private const string CONFIG_NAME = "Weapons";

    private readonly Dictionary<int, Weapon> _weapons = new Dictionary<int, Weapon>();
    private readonly List<MeleeKillWeapon> _meleeWeapons = new List<MeleeKillWeapon>();

    /// <summary>
    /// The nodes at path under the Weapons config root, e.g. "armors/armor".
    /// </summary>
    internal static XmlNodeList LoadConfigNodes(string path)
    {
        return Utils.LoadDynamicContentXmlDocument(CONFIG_NAME).SelectNodes("weaponsConfig/" + path);
    }

    private void Awake()
    {
        foreach (XmlNode node in LoadConfigNodes("weapons/weapon"))
        {
            Weapon weapon = new Weapon(node);
            _weapons[weapon.Id] = weapon;
        }
        foreach (XmlNode node in LoadConfigNodes("meleeWeapons/meleeWeapon"))
        {
            MeleeKillWeapon meleeWeapon = new MeleeKillWeapon();
            meleeWeapon.Init(node);
            _meleeWeapons.Add(meleeWeapon);
        }
    }

    /// <summary>
    /// Null for an unknown id.
    /// </summary>
    public Weapon GetWeaponById(int id)
    {
        Weapon weapon;
        _weapons.TryGetValue(id, out weapon);
        return weapon;
    }

    /// <summary>
    /// Null for an unknown or empty id.
    /// </summary>
    public MeleeKillWeapon GetMeleeWeaponById(string id)
    {
        return _meleeWeapons.Find(w => w.Id == id);
    }

    /// <summary>
    /// The first melee kill weapon of the config, the default one.
    /// </summary>
    public MeleeKillWeapon FirstMeleeKillWeapon()
    {
        return _meleeWeapons[0];
    }
}
