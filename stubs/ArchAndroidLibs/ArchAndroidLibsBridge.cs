// Stand-in for the Android plug-in's permission bridge (the device side): a request is answered at once with
// playerAnswer (what the player taps on the permission dialog), and granted permissions stay granted.
using System;
using System.Collections.Generic;

public class ArchAndroidLibsBridge
{
    public static readonly ArchAndroidLibsBridge Instance = new ArchAndroidLibsBridge();

    public static event Action<List<AndroidPermissionRequestResult>> OnAndroidPermissionCallback;

    public ArchAndroidPermissions.StatusResponse playerAnswer = ArchAndroidPermissions.StatusResponse.PERMISSION_DENIED;

    private readonly HashSet<string> granted = new HashSet<string>();

    public ArchAndroidPermissions.StatusResponse GetAndroidPermissionStatus(string permission)
    {
        return granted.Contains(permission) ? ArchAndroidPermissions.StatusResponse.PERMISSION_GRANTED : ArchAndroidPermissions.StatusResponse.PERMISSION_DENIED;
    }

    public void RequestAndroidPermissions(string[] permissions)
    {
        var results = new List<AndroidPermissionRequestResult>();
        foreach (var permission in permissions)
        {
            if (playerAnswer == ArchAndroidPermissions.StatusResponse.PERMISSION_GRANTED)
            {
                granted.Add(permission);
            }
            results.Add(new AndroidPermissionRequestResult() { Status = GetAndroidPermissionStatus(permission) });
        }

        if (OnAndroidPermissionCallback != null)
        {
            OnAndroidPermissionCallback(results);
        }
    }
}
