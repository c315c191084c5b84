/*
 * Each entry becomes an item element whose key and value attributes hold the invariant-culture
 * text of the pair. Reading parses each entry back with Convert.ChangeType, so TKey and TValue
 * must be types it can convert from a string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

/// <summary>
/// A dictionary XmlSerializer can write and read: &lt;item key=".." value=".."/&gt; per entry.
/// Keys and values are simple types (numbers, strings).
/// </summary>
public class XmlDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
{
    public XmlSchema GetSchema()
    {
        return null;
    }

    public void ReadXml(XmlReader reader)
    {
        reader.MoveToContent();
        // An empty wrapper element has no end tag, so the flag is taken before ReadStartElement
        // and the method returns early; otherwise ReadEndElement would fail.
        bool empty = reader.IsEmptyElement;
        reader.ReadStartElement();
        if (empty)
        {
            return;
        }
        while (reader.MoveToContent() == XmlNodeType.Element)
        {
            TKey key = (TKey)Convert.ChangeType(reader.GetAttribute("key"), typeof(TKey), CultureInfo.InvariantCulture);
            // The indexer is used rather than Add, so a repeated key keeps the last value read
            // instead of throwing.
            this[key] = (TValue)Convert.ChangeType(reader.GetAttribute("value"), typeof(TValue), CultureInfo.InvariantCulture);
            reader.Skip();
        }
        reader.ReadEndElement();
    }

    public void WriteXml(XmlWriter writer)
    {
        foreach (KeyValuePair<TKey, TValue> pair in this)
        {
            writer.WriteStartElement("item");
            writer.WriteAttributeString("key", Convert.ToString(pair.Key, CultureInfo.InvariantCulture));
            writer.WriteAttributeString("value", Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }
    }
}
