using System.Xml;

/// <summary>
/// A firearm from the Weapons config (weapon @id, @nameId). Its purchase is kept in the save as
/// "Weapon.&lt;id&gt;.Purchased".
/// </summary>
public class Weapon
{
    public enum EType
    {
        CHAIN,
        CHAIN_RED
    }

    private bool _equiped;

    public Weapon(XmlNode node)
    {
        Id = XmlHelper.GetIntAttribute(node, "id");
        NameId = XmlHelper.GetStringAttribute(node, "nameId");
    }

    public int Id { get; private set; }

    public string NameId { get; private set; }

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
