// Stand-in for the Android ads plug-in: no ad network here, so a custom ad shows only when a test shows it
// (what the network does on its own); calls are written to the log.
using System.Collections.Generic;
using UnityEngine;

public static class AAds
{
    public static void SetDebug(bool debug)
    {
        Debug.Log("AAds.SetDebug " + debug);
    }

    public static class Custom
    {
        static readonly HashSet<string> _shown = new HashSet<string>();

        // Stand-in only: the network shows the ad with this key.
        public static void Show(string key)
        {
            Debug.Log("AAds.Custom.Show " + key);
            _shown.Add(key);
        }

        public static bool IsActive(string key)
        {
            return _shown.Contains(key);
        }

        public static void Hide(string key)
        {
            Debug.Log("AAds.Custom.Hide " + key);
            _shown.Remove(key);
        }
    }
}
