/*
 * Builds the shop model from XML with a reflection-based reader. Item elements become
 * ShopConfigItem instances chosen by their [XmlType], and group references point directly at those
 * instances. Override later merges a ShopOverride's entries into the items by id and repoints the
 * group references. An absent visible attribute reads as null and counts as visible.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// The shop: items (any element whose name is the [XmlType] of a ShopConfigItem class, attributes
/// by [XmlAttribute]) and groups (&lt;group id visible&gt;&lt;item ref visible/&gt;&lt;/group&gt;), children of the
/// root in any order. rawGroups holds every group; groups the visible ones.
/// </summary>
public class ShopConfig
{
    public List<ShopConfigItem> items = new List<ShopConfigItem>();

    public List<ShopConfigGroup> rawGroups = new List<ShopConfigGroup>();

    /// <summary>
    /// Maps each [XmlType] name to its class; it is filled on the first ReadItem call and shared by
    /// every ShopConfig and ShopOverride.
    /// </summary>
    private static Dictionary<string, Type> _itemTypes;

    public IEnumerable<ShopConfigGroup> groups
    {
        get
        {
            return rawGroups.FindAll(x => x.visible != false);
        }
    }

    public static ShopConfig Load(Stream s)
    {
        ShopConfig config = new ShopConfig();
        config.Read(s);
        return config;
    }

    /// <summary>
    /// Each override entry's set values are copied onto a clone of the item with the same id, which
    /// replaces it (also in the groups). Entries with an unknown id are skipped.
    /// </summary>
    public ShopConfig Override(ShopOverride other)
    {
        foreach (ShopConfigItem entry in other.items)
        {
            // Only the first item with a matching id is replaced.
            int index = items.FindIndex(x => x.id == entry.id);
            if (index < 0)
            {
                continue;
            }

            ShopConfigItem old = items[index];
            // The old object stays untouched and is swapped out; e.g. an entry carrying only
            // price="1.99" yields a clone of the old item with just its price changed.
            ShopConfigItem merged = old.Clone();
            entry.Override(merged);
            items[index] = merged;

            // Groups hold item objects, not ids, so every reference to the old object must be
            // repointed here, or it would keep showing the pre-override item.
            foreach (ShopConfigGroup group in rawGroups)
            {
                if (group.rawItemRefs == null)
                {
                    continue;
                }

                foreach (ShopConfigGroup.Reference reference in group.rawItemRefs)
                {
                    if (reference.item == old)
                    {
                        reference.item = merged;
                    }
                }
            }
        }

        // The config is changed in place; returning it allows chaining.
        return this;
    }

    /// <summary>
    /// A small reader instead of XmlSerializer, which refuses InventoryShopItem's float? attribute.
    /// References to unknown ids and unknown elements are skipped.
    /// </summary>
    protected void Read(Stream s)
    {
        // Items are read in a first pass so that group references resolve whatever the order of
        // the root's children.
        XmlDocument doc = new XmlDocument();
        doc.Load(s);

        foreach (XmlNode node in doc.DocumentElement.ChildNodes)
        {
            XmlElement element = node as XmlElement;
            // Non-element nodes such as comments and text are skipped.
            if (element != null && element.Name != "group")
            {
                ShopConfigItem item = ReadItem(element);
                if (item != null)
                {
                    items.Add(item);
                }
            }
        }

        foreach (XmlElement element in doc.DocumentElement.SelectNodes("group"))
        {
            ShopConfigGroup group = new ShopConfigGroup();
            group.id = element.GetAttribute("id");
            group.visible = ReadBool(element, "visible");

            foreach (XmlElement refElement in element.SelectNodes("item"))
            {
                string itemId = refElement.GetAttribute("ref");
                ShopConfigItem item = items.Find(x => x.id == itemId);
                if (item == null)
                {
                    continue;
                }

                if (group.rawItemRefs == null)
                {
                    group.rawItemRefs = new List<ShopConfigGroup.Reference>();
                }

                ShopConfigGroup.Reference reference = new ShopConfigGroup.Reference();
                reference.item = item;
                reference.visible = ReadBool(refElement, "visible");
                group.rawItemRefs.Add(reference);
            }

            rawGroups.Add(group);
        }
    }

    private static bool? ReadBool(XmlElement element, string name)
    {
        if (!element.HasAttribute(name))
        {
            return null;
        }

        // XmlConvert accepts true, false, 1 and 0; any other text throws FormatException.
        return XmlConvert.ToBoolean(element.GetAttribute(name));
    }

    private static ShopConfigItem ReadItem(XmlElement element)
    {
        if (_itemTypes == null)
        {
            _itemTypes = new Dictionary<string, Type>();
            foreach (Type t in typeof(ShopConfigItem).Assembly.GetTypes())
            {
                // Because inherit is false, a subclass without its own [XmlType] is not
                // registered; a repeated name keeps the last type found.
                XmlTypeAttribute xmlType = (XmlTypeAttribute)Attribute.GetCustomAttribute(t, typeof(XmlTypeAttribute), false);
                if (xmlType != null && typeof(ShopConfigItem).IsAssignableFrom(t))
                {
                    _itemTypes[xmlType.TypeName] = t;
                }
            }
        }

        Type type;
        if (!_itemTypes.TryGetValue(element.Name, out type))
        {
            return null;
        }

        // The item class needs a public parameterless constructor.
        ShopConfigItem item = (ShopConfigItem)Activator.CreateInstance(type);
        // GetFields returns public fields, including inherited ones, so base attributes such as id
        // and prefab are read too.
        foreach (FieldInfo field in type.GetFields())
        {
            XmlAttributeAttribute attribute = (XmlAttributeAttribute)Attribute.GetCustomAttribute(field, typeof(XmlAttributeAttribute));
            if (attribute == null || !element.HasAttribute(attribute.AttributeName))
            {
                continue;
            }

            string value = element.GetAttribute(attribute.AttributeName);
            // Nullable fields convert to their underlying type: amount="3" gives 3 for int?, and
            // price="0.99" parses with the invariant culture whatever the device locale. An empty
            // value for a number throws FormatException.
            Type valueType = Nullable.GetUnderlyingType(field.FieldType) ?? field.FieldType;
            field.SetValue(item, valueType == typeof(bool)
                ? XmlConvert.ToBoolean(value)
                : Convert.ChangeType(value, valueType, CultureInfo.InvariantCulture));
        }

        return item;
    }
}
