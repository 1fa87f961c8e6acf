// Stand-in for the Android Flurry analytics plug-in: writes the events it gets to the log.
using UnityEngine;

public static class AFlurry
{
    public static void LogEvent(string eventId, string value)
    {
        Debug.Log("AFlurry.LogEvent " + eventId + ": " + value);
    }

    public static void LogEvent(string eventId, string[] parameters)
    {
        Debug.Log("AFlurry.LogEvent " + eventId + ": " + string.Join(", ", parameters));
    }

    public static void EndSession()
    {
        Debug.Log("AFlurry.EndSession");
    }
}
