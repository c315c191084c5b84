using System.Globalization;
using System.Xml;

/// <summary>
/// Reads config nodes. Missing attributes give "", 0 or false.
/// </summary>
public static class XmlHelper
{
    /// <summary>
    /// A child element by name, or a descendant by a "a/b" path of child names; null when absent.
    /// </summary>
    public static XmlNode FindTag(XmlNode node, string nameOrPath)
    {
        return node.SelectSingleNode(nameOrPath);
    }

    public static string GetStringAttribute(XmlNode node, string attr)
    {
        XmlAttribute attribute = node.Attributes[attr];
        return attribute == null ? string.Empty : attribute.Value;
    }

    public static int GetIntAttribute(XmlNode node, string attr)
    {
        string value = GetStringAttribute(node, attr);
        return value == string.Empty ? 0 : int.Parse(value, CultureInfo.InvariantCulture);
    }

    public static float GetFloatAttribute(XmlNode node, string attr)
    {
        string value = GetStringAttribute(node, attr);
        return value == string.Empty ? 0f : float.Parse(value, CultureInfo.InvariantCulture);
    }

    public static bool GetBoolAttribute(XmlNode node, string attr)
    {
        return GetStringAttribute(node, attr).ToLower() == "true";
    }

    /// <summary>
    /// The value attribute of the child element name: &lt;name value="..."/&gt;.
    /// </summary>
    public static string GetStringValue(XmlNode node, string name)
    {
        XmlNode tag = FindTag(node, name);
        return tag == null ? string.Empty : GetStringAttribute(tag, "value");
    }

    public static int GetIntValue(XmlNode node, string name)
    {
        XmlNode tag = FindTag(node, name);
        return tag == null ? 0 : GetIntAttribute(tag, "value");
    }

    public static float GetFloatValue(XmlNode node, string name)
    {
        XmlNode tag = FindTag(node, name);
        return tag == null ? 0f : GetFloatAttribute(tag, "value");
    }
}
