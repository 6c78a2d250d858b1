// Stand-in for the Android plug-in's permission request result.
public class AndroidPermissionRequestResult
{
    public ArchAndroidPermissions.StatusResponse Status;
}
