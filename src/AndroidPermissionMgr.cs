/*
 * Asks Android for each listed permission the user has not yet granted, logs any that are still
 * missing, then optionally hands control back to SDKManager to finish initializing the SDK.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Android;

/// <summary>
/// 安卓权限申请：初始化SDK前先申请游戏需要的权限(存档读写)，申请完后按需继续初始化SDK
/// </summary>
public class AndroidPermissionMgr
{
    private static AndroidPermissionMgr _instance;

    public static AndroidPermissionMgr instance()
    {
        if (_instance == null)
        {
            _instance = new AndroidPermissionMgr();
        }
        return _instance;
    }

    private List<string> permissions = new List<string> { Permission.ExternalStorageWrite };

    /// <param name="isInitSdk">申请完权限后是否继续初始化SDK</param>
    public void Init(bool isInitSdk)
    {
        foreach (string permission in permissions)
        {
            if (!Permission.HasUserAuthorizedPermission(permission))
            {
                Permission.RequestUserPermission(permission);
            }
            // This is checked again straight after the request, which returns before the user
            // answers the dialog, so it reports the state at that moment.
            if (!Permission.HasUserAuthorizedPermission(permission))
            {
                Debug.Log("未获得权限:" + permission);
            }
        }

        // The SDK is initialized whether or not the permissions were granted.
        if (isInitSdk)
        {
            SDKManager.instance().tureInitSdk();
        }
    }
}
