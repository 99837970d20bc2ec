/*
 * Writes to the Unity console as "source: text": Error as an error entry, Info as a plain log
 * entry.
 */
using UnityEngine;

namespace milaFen
{
    public static class SrvLog
    {
        public static void Error(string source, string text)
        {
            Debug.LogError(source + ": " + text);
        }

        public static void Info(string source, string text)
        {
            Debug.Log(source + ": " + text);
        }
    }
}
