/*
 * A shop entry for a weapon whose id is gameId parsed as an int; giving it purchases the weapon.
 */
using System.Xml.Serialization;

/// <summary>
/// A weapon by its int id (gameid); buying it equips it as the primary weapon.
/// </summary>
[XmlType("weaponItem")]
public class WeaponShopItem : InventoryShopItem
{
    public Weapon Weapon
    {
        get
        {
            // Parsed and looked up on every read; int.Parse throws FormatException when gameId is
            // not an integer.
            return Singleton.WeaponManager.GetWeaponById(int.Parse(gameId));
        }
    }

    public override string NameId { get { return nameId != string.Empty ? nameId : Weapon.NameId; } }

    public override bool IsPurchaised()
    {
        return Weapon.Purchased;
    }

    public override bool IsEquipped()
    {
        Weapon weapon = Weapon;
        // The weapon counts as equipped in either slot, though Equip only ever sets the primary
        // slot.
        return Singleton.Player.PrimaryWeapon == weapon || Singleton.Player.SecondaryWeapon == weapon;
    }

    public override void Give()
    {
        Weapon.Purchase();
    }

    public override void Equip()
    {
        Singleton.Player.PrimaryWeapon = Weapon;
    }

    public override ShopConfigItem Clone()
    {
        WeaponShopItem item = new WeaponShopItem();
        Override(item);
        return item;
    }
}
