using System.Xml.Serialization;

/// <summary>
/// A weapon by its int id (gameid). slot "secondary" equips it as the secondary weapon, anything
/// else as the primary one.
/// </summary>
[XmlType("weaponItem")]
public class WeaponShopItem : InventoryShopItem
{
    [XmlAttribute("slot")]
    public string slot = string.Empty;

    public Weapon Weapon
    {
        get
        {
            return Singleton.WeaponManager.GetWeaponById(int.Parse(gameId));
        }
    }

    public override string NameId { get { return nameId != string.Empty ? nameId : Weapon.NameId; } }

    public override string ShortClassName { get { return "Weapon"; } }

    public override bool IsPurchaised()
    {
        return Weapon.Purchased;
    }

    public override bool IsEquipped()
    {
        Weapon weapon = Weapon;
        return Singleton.Player.PrimaryWeapon == weapon || Singleton.Player.SecondaryWeapon == weapon;
    }

    public override void Give()
    {
        Weapon.Purchase();
    }

    public override void Equip()
    {
        if (slot == "secondary")
        {
            Singleton.Player.SecondaryWeapon = Weapon;
        }
        else
        {
            Singleton.Player.PrimaryWeapon = Weapon;
        }
    }

    public override void Override(ShopConfigItem destShopConfigItem)
    {
        base.Override(destShopConfigItem);
        WeaponShopItem item = destShopConfigItem as WeaponShopItem;

        if (slot != string.Empty)
        {
            item.slot = slot;
        }
    }

    public override ShopConfigItem Clone()
    {
        WeaponShopItem item = new WeaponShopItem();
        Override(item);
        return item;
    }
}
