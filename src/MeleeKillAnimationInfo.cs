/*
 * Holds the float "offset" attribute read from a melee weapon's XML node.
 */
using System.Xml;

public class MeleeKillAnimationInfo
{
    public MeleeKillAnimationInfo(XmlNode node)
    {
        Offset = XmlHelper.GetFloatAttribute(node, "offset");
    }

    public float Offset
    {
        get; private set;
    }
}
