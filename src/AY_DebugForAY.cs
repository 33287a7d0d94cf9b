/*
 * Prefixes console messages with a bracketed tag. For example, Log("ads", "ready") prints "[ads]
 * ready", and LogFormat fills in the format first.
 */
using UnityEngine;

namespace RalbeVex.Private
{
    public class AY_DebugForAY
    {
        public static void Log(string tag, string message)
        {
            Debug.Log("[" + tag + "] " + message);
        }

        public static void LogFormat(string tag, string format, params object[] args)
        {
            Log(tag, string.Format(format, args));
        }
    }
}
