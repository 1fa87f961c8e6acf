// Stand-in for the Flurry analytics plug-in's session call: writes it to the log.
using UnityEngine;

public static class CFlurry
{
    public static void StopSession()
    {
        Debug.Log("CFlurry.StopSession");
    }
}
