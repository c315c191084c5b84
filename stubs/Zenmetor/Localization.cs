// Stand-in for the maker's localization library: strings are looked up in
// Assets/Localization/<Locale>.xml (<strings><string id="..." context="...">text</string></strings>);
// an untranslated id goes through Manager.UntranslatedStringHandler, then Manager.StringDecorator.
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Zenmetor.Localization
{
    public static class Strings
    {
        public static class Manager
        {
            /// <summary>(context, id) gives the text of an untranslated string; unset, the id is used.</summary>
            public static Func<string, string, string> UntranslatedStringHandler { get; set; }

            /// <summary>(context, id, text or null) gives the string returned for every lookup.</summary>
            public static Func<string, string, string, string> StringDecorator { get; set; }
        }

        private static string _locale = "en";
        private static TextAsset _loadedFile;
        private static readonly Dictionary<string, string> _table = new Dictionary<string, string>();

        public static string Locale
        {
            get { return _locale; }
            set { _locale = value; }
        }

        public static string GetString(string id)
        {
            return GetParticularString(string.Empty, id);
        }

        public static string GetStringFormat(string id, params object[] args)
        {
            return string.Format(GetString(id), args);
        }

        public static string GetParticularString(string context, string id)
        {
            string text;
            if (!Table.TryGetValue(context + "\u0004" + id, out text))
            {
                text = Manager.UntranslatedStringHandler != null ? Manager.UntranslatedStringHandler(context, id) : id;
            }
            return Manager.StringDecorator != null ? Manager.StringDecorator(context, id, text) : text;
        }

        /// <summary>The locale's table, read again when its file is another asset (new locale, fresh scene).</summary>
        private static Dictionary<string, string> Table
        {
            get
            {
                TextAsset file = AssetDatabase.LoadProjectPath("Assets/Localization/" + _locale + ".xml") as TextAsset;
                if (!ReferenceEquals(file, _loadedFile))
                {
                    _loadedFile = file;
                    _table.Clear();
                    if (file != null)
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(file.text);
                        foreach (XmlElement node in doc.DocumentElement.SelectNodes("string"))
                        {
                            _table[node.GetAttribute("context") + "\u0004" + node.GetAttribute("id")] = node.InnerText;
                        }
                    }
                }
                return _table;
            }
        }
    }
}
