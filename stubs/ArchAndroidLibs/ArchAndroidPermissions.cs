// Stand-in for the Android plug-in's permission status values.
public static class ArchAndroidPermissions
{
    /// <summary>
    /// Values as Android's PackageManager.
    /// </summary>
    public enum StatusResponse
    {
        PERMISSION_GRANTED = 0,
        PERMISSION_DENIED = -1,
    }
}
