using System.Xml;

/// <summary>
/// A grenade kind from the Weapons config; Type names a GrenadesPool.GrenadeType member.
/// </summary>
public class GrenadeType
{
    public GrenadeType(XmlNode node)
    {
        ID = XmlHelper.GetStringAttribute(node, "id");
        Type = XmlHelper.GetStringAttribute(node, "type");
    }

    public string ID { get; private set; }

    public string Type { get; private set; }
}
