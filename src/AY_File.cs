/*
 * Thin wrappers over System.IO and Unity's Resources. A write overwrites or appends according to
 * its flag, and both readers return an empty string instead of failing when the file or asset is
 * missing.
 */
using UnityEngine;
using System.IO;

namespace RalbeVex.Public
{
    /// <summary>
    /// Paths are relative to Application.persistentDataPath, e.g. "/ads.jsn".
    /// </summary>
    public class AY_File
    {
        public static void WriteToFile(string path, string content, bool isOverride)
        {
            if (isOverride)
            {
                // Paths are joined by plain concatenation, so each must start with a separator.
                File.WriteAllText(Application.persistentDataPath + path, content);
            }
            else
            {
                File.AppendAllText(Application.persistentDataPath + path, content);
            }
        }

        public static string ReadFromFile(string path)
        {
            string fullPath = Application.persistentDataPath + path;
            return File.Exists(fullPath) ? File.ReadAllText(fullPath) : string.Empty;
        }

        public static string ReadFromResources(string path)
        {
            TextAsset textAsset = Resources.Load<TextAsset>(path);
            return textAsset == null ? string.Empty : textAsset.text;
        }
    }
}
