public class AndroidPermissionRequestResult
{
    public ArchAndroidPermissions.StatusResponse Status;
}
