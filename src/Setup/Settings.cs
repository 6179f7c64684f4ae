/*
 * Keeps settings as an in-memory map: Load picks the file, clears the map and refills it when the
 * file exists; AddValue changes only memory, and Save writes the whole map to the file Load
 * picked, so Load must run first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Setup
{
    /// <summary>
    /// The program's settings: a plain key=value file. Load of a plain name uses that name's file
    /// in the user's application data folder; Load of a file path uses that file.
    /// </summary>
    public static class Settings
    {
        public static bool batchMode = false;
        private static string m_file = "";
        private static Dictionary<string, string> m_values = new Dictionary<string, string>();

        public static void Load(string name)
        {
            // A name with an extension or a slash counts as a path: "gis" becomes gis.cfg in the
            // application data folder, while "gis.cfg" resolves against the current folder.
            if (Path.HasExtension(name) || name.IndexOfAny(new char[] { '/', '\\' }) >= 0)
                m_file = Path.GetFullPath(name);
            else
                m_file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), name + ".cfg");
            m_values.Clear();
            if (!File.Exists(m_file)) return;
            foreach (string line in File.ReadAllLines(m_file))
            {
                int p = line.IndexOf('=');
                // Splits at the first '=', so "a = b=c" gives key "a" and value "b=c"; lines with
                // no key before '=' are skipped, and a repeated key keeps its last value.
                if (p > 0) m_values[line.Substring(0, p).Trim()] = line.Substring(p + 1).Trim();
            }
        }

        public static string GetValue(string key)
        {
            string value;
            return m_values.TryGetValue(key, out value) ? value : "";
        }

        public static int GetIntValue(string key, int defaultValue)
        {
            int n;
            return int.TryParse(GetValue(key), out n) ? n : defaultValue;
        }

        public static void AddValue(string key, string value)
        {
            m_values[key] = value ?? "";
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(m_file));
            File.WriteAllLines(m_file, m_values.Select(kv => kv.Key + "=" + kv.Value));
        }
    }
}
