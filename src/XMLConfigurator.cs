/*
 * Reads one XML node named by the path field and writes its values into public members of
 * components on the same GameObject. Awake runs once: it splits the path at ".xml" into a resource
 * path for XMLCache and an XPath expression, then hands the selected node to PopulateFromNode.
 * Attributes and child elements named Component.member are handled; attributes are converted from
 * text and child elements are deserialized with XmlSerializer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using Object = UnityEngine.Object;

public class XMLConfigurator : MonoBehaviour {
    public string XMLConfigPath;
    private bool _Awaken;

    private static bool DebugLogging = false;

    public bool Awaken => _Awaken;

    private static void Log(string s) {
        if (DebugLogging) {
            Debug.Log(s);
        }
    }

    private void Awake() {
        // The flag is set before any work is done, so a load that fails is not retried on a later
        // Awake.
        if (Awaken) {
            return;
        }
        _Awaken = true;

        // Example: "Config/Enemies.xml/Root/Enemy" splits into "Config/Enemies" and "/Root/Enemy".
        // A path with no ".xml", or with it twice, gives a length other than 2, and nothing is
        // loaded.
        var splitXMLConfigPath = XMLConfigPath.Split(new[] {".xml"}, StringSplitOptions.None);
        Log("splitXMLConfigPath.Length: " + splitXMLConfigPath.Length);
        if (splitXMLConfigPath.Length == 2) {
            //  xml document path
            var xmlDocumentPath = splitXMLConfigPath[0];
            Log("xmlDocumentPath: " + xmlDocumentPath);
            var xmlDocument = XMLCache.GetXMLDocument(xmlDocumentPath);
            if (xmlDocument != null) {
                Log("xmlDocument: " + xmlDocument);
                //  xpath
                var xPath = splitXMLConfigPath[1];
                Log("xPath: " + xPath);
                var node = xmlDocument.SelectSingleNode(xPath);
                if (node != null) {
                    PopulateFromNode(node);
                } else {
                    Log("Failed to find node by: " + xPath);
                }
            } else {
                Log("Failed to load xmlDocument");
            }
        }
    }

    /// <summary>
    /// FormatterConverter converts through IConvertible, so string values can become primitive
    /// field types; a value it cannot convert throws.
    /// </summary>
    public static object ConvertToType(object value, Type t) {
        var formatterConverter = new FormatterConverter();

        return formatterConverter.Convert(value, t);
    }

    public virtual void PopulateFieldFromAttribute(
        string componentName, string fieldName, XmlNode attribute) {

        // The plain name is tried in this code's assembly first, then as a UnityEngine type. For
        // example, "Camera.fieldOfView" resolves to UnityEngine.Camera.
        var assembly = Assembly.GetExecutingAssembly();
        var type = assembly.GetType(componentName);
        if (type == null) {
            assembly = Assembly.GetAssembly(typeof (Object));
            type = assembly.GetType("UnityEngine." + componentName);
            Log("assembly: " + assembly);
        }

        if (type != null) {
            var components = GetComponents(type);
            // When there is no component or more than one of this type, no target is chosen and
            // the member is left unchanged.
            if (components.Length == 1) {
                var component = components[0];
                // A public field wins; a public property is looked up only when no field has that
                // name.
                var fieldInfo = type.GetField(fieldName);
                if (fieldInfo != null) {
                    Log("fieldInfo.FieldType: " + fieldInfo.FieldType);
                    var attributeValueObj = ConvertToType(attribute.Value, fieldInfo.FieldType);
                    if (attributeValueObj != null) {
                        fieldInfo.SetValue(component, attributeValueObj);
                    }
                } else {
                    var propertyInfo = type.GetProperty(fieldName);
                    if (propertyInfo != null) {
                        Log("propertyInfo.PropertyType: " + propertyInfo.PropertyType);
                        var attributeValueObj = ConvertToType(attribute.Value, propertyInfo.PropertyType);
                        if (attributeValueObj != null) {
                            propertyInfo.SetValue(component, attributeValueObj, null);
                        }
                    } else {
                        Log("field/property " + fieldName + " not found");
                    }
                }
            } else {
                Log("component " + type + " not found");
            }
        } else {
            Log("type " + componentName + " not found");
        }
    }

    public virtual void PopulateFromAttributes(XmlNode node) {
        foreach (XmlNode attribute in node.Attributes) {
            Log("attribute: " + attribute.Name);
            var splitAttributeName = attribute.Name.Split('.');
            // Attribute names without exactly one dot, such as "id" or "A.b.c", are skipped.
            if (splitAttributeName.Length == 2) {
                var componentName = splitAttributeName[0];
                var fieldName = splitAttributeName[1];
                Log("componentName: " + componentName);
                Log("fieldName: " + fieldName);
                PopulateFieldFromAttribute(componentName, fieldName, attribute);
            }
        }
    }

    private static readonly Dictionary<string, XmlSerializer> Serializers = new Dictionary<string, XmlSerializer>();

    /// <summary>
    /// The node's own name is used as the root element, so an element named "Comp.field"
    /// deserializes as the field's type. Each serializer is made once per type and root name.
    /// </summary>
    public static object DeserializeFromNode(XmlNode node, Type t) {
        // Example: one type appearing under both "Enemy.stats" and "Boss.stats" gets two separate
        // serializers.
        var key = t.AssemblyQualifiedName + "/" + node.Name;
        XmlSerializer serializer;
        if (!Serializers.TryGetValue(key, out serializer)) {
            serializer = new XmlSerializer(t, new XmlRootAttribute(node.Name));
            Serializers[key] = serializer;
        }
        // The node's outer XML is read back as its own document, so the element itself becomes the
        // root that the serializer expects.
        var ms = new MemoryStream(Encoding.UTF8.GetBytes(node.OuterXml));
        var result = serializer.Deserialize(ms);
        Log("result: " + result);
        return result;
    }

    public virtual void PopulateFieldFromChildNode(
        string componentName, string fieldName, XmlNode child) {

        var executingAssembly = Assembly.GetExecutingAssembly();
        // Only this code's assembly is searched and only fields are set, so child elements cannot
        // reach UnityEngine types or properties.
        var type = executingAssembly.GetType(componentName);
        if (type != null) {
            var components = GetComponents(type);
            if (components.Length == 1) {
                var component = components[0];
                var fieldInfo = type.GetField(fieldName);
                if (fieldInfo != null) {
                    Log("fieldInfo.FieldType: " + fieldInfo.FieldType);
                    var childValueObj = DeserializeFromNode(child, fieldInfo.FieldType);
                    if (childValueObj != null) {
                        fieldInfo.SetValue(component, childValueObj);
                    }
                }
            }
        }
    }

    public virtual void PopulateFromChildNodes(XmlNode node) {
        // Text and comment nodes have names like "#text" that contain no dot, so they are skipped.
        foreach (XmlNode child in node.ChildNodes) {
            Log("child: " + child.Name);
            var splitChildName = child.Name.Split('.');
            if (splitChildName.Length == 2) {
                var componentName = splitChildName[0];
                var fieldName = splitChildName[1];
                Log("componentName: " + componentName);
                Log("fieldName: " + fieldName);
                PopulateFieldFromChildNode(componentName, fieldName, child);
            }
        }
    }

    public virtual void PopulateFromNode(XmlNode node) {
        Log("node: " + node);
        // Attributes are applied before child elements, so a member set both ways ends with the
        // child element's value.
        PopulateFromAttributes(node);
        PopulateFromChildNodes(node);
    }
}
