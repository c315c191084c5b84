/*
 * Loads XML documents from text resources and keeps each parsed document in a static map keyed by
 * resource path. The map holds them until Clear empties it.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class XMLCache {
    private static Dictionary<string, XmlDocument> documents = new Dictionary<string, XmlDocument>();

    public static XmlDocument GetXMLDocument(string path) {
        XmlDocument doc = null;
        if (documents.ContainsKey(path)) {
            doc = documents[path];
        } else {
            // A missing resource or a parse error returns null and stores nothing, so the next
            // call with that path tries to load it again.
            var textAsset = Resources.Load(path) as TextAsset;
            if (textAsset != null) {
                doc = new XmlDocument();
                doc.XmlResolver = null;
                try {
                    doc.LoadXml(textAsset.text);
                    documents[path] = doc;
                } catch (XmlException e) {
                    Debug.Log(e.Message);
                    doc = null;
                }
            }
        }

        return doc;
    }

    public static void Clear() {
        documents.Clear();
    }
}
