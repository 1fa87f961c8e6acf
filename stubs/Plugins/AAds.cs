// Stand-in for the Android ads plug-in: shows no ads and writes what it gets to the log.
using UnityEngine;

public static class AAds
{
    public static void SetDebug(bool debug)
    {
        Debug.Log("AAds.SetDebug " + debug);
    }

    public static class Custom
    {
        public static bool IsActive(string key)
        {
            return false;
        }

        public static void Hide(string key)
        {
            Debug.Log("AAds.Custom.Hide " + key);
        }
    }
}
