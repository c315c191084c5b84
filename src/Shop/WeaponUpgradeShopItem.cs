using System.Xml.Serialization;

/// <summary>
/// An upgrade for a weapon: the one set through Weapon (a bundle's weapon), else the player's
/// primary weapon. Owned upgrades are kept in storage per upgrade id and weapon id.
/// </summary>
[XmlType("weaponUpgradeItem")]
public class WeaponUpgradeShopItem : InventoryShopItem
{
    private Weapon _weapon;

    public Weapon Weapon
    {
        set
        {
            _weapon = value;
        }
    }

    public void ResetWeapon()
    {
        _weapon = null;
    }

    private string StorageKey
    {
        get
        {
            Weapon weapon = _weapon != null ? _weapon : Singleton.Player.PrimaryWeapon;
            return "WeaponUpgrade." + id + "." + weapon.Id;
        }
    }

    public override bool IsPurchaised()
    {
        return StorageHelper.ReadBool(StorageKey, false);
    }

    public override void Give()
    {
        StorageManagerCached.WriteCached(StorageKey, true);
    }

    public override ShopConfigItem Clone()
    {
        WeaponUpgradeShopItem item = new WeaponUpgradeShopItem();
        Override(item);
        return item;
    }
}
