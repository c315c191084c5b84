using System;
using System.Xml;

/// <summary>
/// A firearm from the Weapons config (weapon @id, @nameId, @type). Its purchase is kept in the
/// save as "Weapon.&lt;id&gt;.Purchased".
/// </summary>
public class Weapon
{
    public enum EType
    {
        BULLET,
        CHAIN,
        CHAIN_RED
    }

    private bool _equiped;

    public Weapon(XmlNode node)
    {
        Id = XmlHelper.GetIntAttribute(node, "id");
        NameId = XmlHelper.GetStringAttribute(node, "nameId");
        string type = XmlHelper.GetStringAttribute(node, "type");
        Type = type == string.Empty ? EType.BULLET : (EType)Enum.Parse(typeof(EType), type);
    }

    public int Id { get; private set; }

    public string NameId { get; private set; }

    public EType Type { get; private set; }

    public bool Purchased
    {
        get { return StorageHelper.ReadBool(PurchasedKey, false); }
    }

    public bool Equiped
    {
        get { return _equiped; }
    }

    public void Purchase()
    {
        StorageManagerCached.WriteCached(PurchasedKey, true);
    }

    public void SetEquiped(bool equipped)
    {
        _equiped = equipped;
    }

    private string PurchasedKey
    {
        get { return "Weapon." + Id + ".Purchased"; }
    }
}
