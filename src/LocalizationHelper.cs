/// <summary>
/// Store links and service ids that differ by the build's store.
/// </summary>
public static class LocalizationHelper
{
    public static string getRateGameURL
    {
        get
        {
            if (AJavaTools.GetBuildType() == "amazon")
            {
                return "amzn://apps/android?p=" + AJavaTools.GetPackageName();
            }
            return "market://details?id=" + AJavaTools.GetPackageName();
        }
    }

    public static string getServerNotificationSKU
    {
        get { return AJavaTools.GetPackageName() + "." + AJavaTools.GetBuildType(); }
    }
}
