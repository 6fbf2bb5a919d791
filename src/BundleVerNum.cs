/// <summary>
/// Holds one fixed version string and hands it out through a static getter.
/// </summary>
public static class BundleVerNum
{
    private static string versionNum = "2.08.03";
    public static string GetVer()
    {
        return versionNum;
    }
}
