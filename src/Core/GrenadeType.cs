using System.Xml;

/// <summary>
/// A grenade kind from the Weapons config; Type names a GrenadesPool.GrenadeType member. Its blast
/// reaches units within Radius and deals them Damage.
/// </summary>
public class GrenadeType
{
    public GrenadeType(XmlNode node)
    {
        ID = XmlHelper.GetStringAttribute(node, "id");
        Type = XmlHelper.GetStringAttribute(node, "type");
        Radius = XmlHelper.GetFloatAttribute(node, "radius");
        Damage = XmlHelper.GetFloatAttribute(node, "damage");
    }

    public string ID { get; private set; }

    public string Type { get; private set; }

    public float Radius { get; private set; }

    public float Damage { get; private set; }
}
