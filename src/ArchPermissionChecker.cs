/*
 * Wraps the Android GET_ACCOUNTS permission in a scene-persistent singleton that either checks its
 * status synchronously or requests it and reports the outcome through a stored callback.
 * AskPermission_Accounts stores the caller's callback before firing the request. The bridge's
 * permission event, subscribed on awake and removed on destroy, then routes to
 * OnPermissionCallback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArchPermissionChecker : SingletonMonoBehaviour<ArchPermissionChecker>
{
    /// <summary>
    /// Only one pending callback is held. A new request replaces it, and it stays assigned after
    /// being invoked.
    /// </summary>
    public Action<bool> callback;

    protected override void OnAwakeSingleton()
    {
        DontDestroyOnLoad(gameObject);
        ArchAndroidLibsBridge.OnAndroidPermissionCallback += OnPermissionCallback;
    }

    protected override void OnDestroySingleton()
    {
        ArchAndroidLibsBridge.OnAndroidPermissionCallback -= OnPermissionCallback;
    }

    public void OnPermissionCallback(List<AndroidPermissionRequestResult> requestResults)
    {
        ArchLogger.Debug("OnPermissionCallback");
        if (callback == null)
        {
            ArchLogger.Debug("callback is null");
            return;
        }
        // An empty result list counts as denied. Otherwise only the first entry's status decides.
        if (requestResults.Count == 0)
        {
            ArchLogger.Debug("result is zeor");
            callback.Invoke(false);
            return;
        }

        AndroidPermissionRequestResult result = requestResults[0];
        if (result.Status == ArchAndroidPermissions.StatusResponse.PERMISSION_GRANTED)
        {
            ArchLogger.Debug("permission success");
            callback.Invoke(true);
        }
        else
        {
            ArchLogger.Debug("permission failed");
            callback.Invoke(false);
        }
    }

    public bool HasPermission_Accounts()
    {
        var status = ArchAndroidLibsBridge.Instance.GetAndroidPermissionStatus("android.permission.GET_ACCOUNTS");
        if(status == ArchAndroidPermissions.StatusResponse.PERMISSION_GRANTED)
        {
            ArchLogger.Debug("has permission");
            return true;
        }
        else
        {
            ArchLogger.Debug("no permission");
            return false;
        }
    }
    public void AskPermission_Accounts(Action<bool> callback)
    {
        // Stored before the request is sent, so the result handler has it when the bridge reports
        // back.
        this.callback = callback;
        ArchLogger.Debug("ask permission");
        ArchAndroidLibsBridge.Instance.RequestAndroidPermissions(new[]
            {
                "android.permission.GET_ACCOUNTS"
            });
    }
}
