// Stand-in for the maker's cached storage library: string variables kept in a file under
// Application.persistentDataPath (read again when that path changes).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Zenmetor.CachedStorage
{
    public static class StorageVariable
    {
        private static string _file;
        private static readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        /// <summary>Null when the key was never set.</summary>
        public static string Get(string key)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : null;
        }

        public static void Set(string key, string value)
        {
            Values[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in _values)
            {
                lines.Add(Uri.EscapeDataString(pair.Key) + "\t" + Uri.EscapeDataString(pair.Value ?? string.Empty));
            }
            File.WriteAllLines(_file, lines);
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "StorageVariables.txt");
                if (file != _file)
                {
                    _file = file;
                    _values.Clear();
                    if (File.Exists(file))
                    {
                        foreach (string line in File.ReadAllLines(file))
                        {
                            string[] parts = line.Split('\t');
                            _values[Uri.UnescapeDataString(parts[0])] = Uri.UnescapeDataString(parts[1]);
                        }
                    }
                }
                return _values;
            }
        }
    }
}
