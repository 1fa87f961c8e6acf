// Stand-in for the Android tools plug-in (build type, package, device facts, backup, signature check).
using System;
using System.IO;
using UnityEngine;

public static class AJavaTools
{
    private static bool? _firstLaunch;

    public static string GetBuildType()
    {
        return Environment.GetEnvironmentVariable("GAME_BUILD_TYPE") ?? "google";
    }

    public static string GetPackageName()
    {
        return Environment.GetEnvironmentVariable("GAME_PACKAGE_NAME");
    }

    // First launch: no launch mark in the device's files folder yet; the answer holds for the whole run.
    public static bool IsFirstLaunch()
    {
        if (_firstLaunch == null)
        {
            string mark = Path.Combine(Application.persistentDataPath, "launched");
            _firstLaunch = !File.Exists(mark);
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(mark, string.Empty);
        }
        return _firstLaunch.Value;
    }

    // The stand-in device is an unrooted phone.
    public static bool IsRooted()
    {
        return false;
    }

    public static bool IsTablet()
    {
        return false;
    }

    public static void SetDebug(bool debug)
    {
        Debug.Log("AJavaTools.SetDebug " + debug);
    }

    // No signature is checked here, so the check never passes.
    public static void VerifySignature()
    {
        Debug.Log("AJavaTools.VerifySignature: not verified");
    }

    public static void RequestRestoreIfNoData()
    {
        Debug.Log("AJavaTools.RequestRestoreIfNoData: no backup service");
    }

    public static void DataChanged()
    {
        Debug.Log("AJavaTools.DataChanged");
    }

    public static void LogFlurryOBB()
    {
        Debug.Log("AJavaTools.LogFlurryOBB");
    }

    public static void LogFlurryDataRestored()
    {
        Debug.Log("AJavaTools.LogFlurryDataRestored");
    }
}
