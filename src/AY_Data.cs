/*
 * Caches each section's JSON tree in a static dictionary after the first read, so later gets and
 * sets work on the tree alone. SetInt and SetJsonNode write the whole section back to its file
 * only when isSave is true. Getters return the caller's default for keys the tree lacks.
 */
using System.Collections.Generic;
using SimpleJSON;

namespace RalbeVex.Public
{
    /// <summary>
    /// Values by section ("sys", "appparams", "appcfg") and key; each section is a JSON object read on
    /// first use from the file "/&lt;section&gt;.jsn".
    /// </summary>
    public class AY_Data
    {
        private static Dictionary<string, JSONNode> sections = new Dictionary<string, JSONNode>();

        private static JSONNode GetSection(string section)
        {
            if (!sections.ContainsKey(section))
            {
                JSONNode data = AY_Utils.GetJsonMap(AY_File.ReadFromFile("/" + section + ".jsn"), true);
                // A null tree, from a missing or unparsable file, becomes an empty object so that
                // later lookups and writes have a tree to work on.
                sections[section] = data == null ? JSONNode.Parse("{}") : data;
            }
            return sections[section];
        }

        public static int GetInt(string section, string key, int defaultValue)
        {
            JSONNode node = GetSection(section)[key];
            return node == null ? defaultValue : node.AsInt;
        }

        public static string GetString(string section, string key, string defaultValue)
        {
            JSONNode node = GetSection(section)[key];
            return node == null ? defaultValue : node.Value;
        }

        /// <summary>
        /// Null when missing, rather than the missing key's node.
        /// </summary>
        public static JSONNode GetJsonNode(string section, string key)
        {
            JSONNode node = GetSection(section)[key];
            return node == null ? null : node;
        }

        public static void SetInt(string section, string key, int value, bool isSave)
        {
            // Setting AsInt on an absent key's node adds that key to the section.
            GetSection(section)[key].AsInt = value;
            Save(section, isSave);
        }

        public static void SetJsonNode(string section, string key, JSONNode value, bool isSave)
        {
            GetSection(section)[key] = value;
            Save(section, isSave);
        }

        private static void Save(string section, bool isSave)
        {
            if (isSave)
            {
                // Overwrites the file with the whole section.
                AY_File.WriteToFile("/" + section + ".jsn", GetSection(section).ToString(), true);
            }
        }
    }
}
