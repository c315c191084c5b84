using System;
using System.Xml.Serialization;

/// <summary>
/// Base of every shop config entry. Element and attribute names come from [XmlType]/[XmlAttribute]
/// (read by ShopConfig.Load).
/// </summary>
public class ShopConfigItem
{
    [XmlAttribute("id")]
    public string id = string.Empty;

    [XmlAttribute("nameId")]
    public string nameId = string.Empty;

    [XmlAttribute("prefab")]
    public string prefab = string.Empty;

    public virtual bool readyToShow
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Copies the values set on this item onto dest.
    /// </summary>
    public virtual void Override(ShopConfigItem dest)
    {
        if (!string.IsNullOrEmpty(id))
        {
            dest.id = id;
        }

        if (!string.IsNullOrEmpty(nameId))
        {
            dest.nameId = nameId;
        }

        if (!string.IsNullOrEmpty(prefab))
        {
            dest.prefab = prefab;
        }
    }

    public virtual ShopConfigItem Clone()
    {
        ShopConfigItem item = (ShopConfigItem)Activator.CreateInstance(GetType());
        Override(item);
        return item;
    }

    public virtual string GetDescription()
    {
        return "id = " + id + " nameId = " + nameId + " prefab = " + prefab;
    }
}
