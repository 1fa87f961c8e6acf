// Stand-in for the native app interface (alert views, player name textures, music check): alerts go to the log.
using UnityEngine;

public static class AppInterface
{
    public static void ShowIndicator(string title, string message)
    {
        Debug.Log("AppInterface.ShowIndicator " + title + ": " + message);
    }

    public static void ShowMessage(string title, string message, string button)
    {
        Debug.Log("AppInterface.ShowMessage " + title + ": " + message + " [" + button + "]");
    }

    public static void CloseCurAlertView(bool animated)
    {
        Debug.Log("AppInterface.CloseCurAlertView");
    }

    // Nothing is drawn here, so no name texture is made.
    public static Texture GetPlayerNameTex(string name)
    {
        return null;
    }

    public static void GetPlayerNameTextruePath(string name)
    {
    }

    // No other app plays music on the stand-in device.
    public static bool IsMusicPlaying()
    {
        return false;
    }
}
