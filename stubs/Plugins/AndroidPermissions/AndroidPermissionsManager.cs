// Stand-in for the Android runtime-permissions plugin (global AndroidPermissionsManager, AndroidPermissionCallback):
// there is no Android here and no permission is ever granted; a request calls back "denied" for each permission.
using System;

public class AndroidPermissionCallback
{
    internal readonly Action<string> granted, denied, deniedAndDontAskAgain;

    public AndroidPermissionCallback(Action<string> onGrantedCallback, Action<string> onDeniedCallback = null, Action<string> onDeniedAndDontAskAgainCallback = null)
    {
        granted = onGrantedCallback;
        denied = onDeniedCallback;
        deniedAndDontAskAgain = onDeniedAndDontAskAgainCallback;
    }
}

public static class AndroidPermissionsManager
{
    public const string STORAGE_PERMISSION = "android.permission.WRITE_EXTERNAL_STORAGE";

    public static bool IsPermissionGranted(string permissionName) { return false; }

    public static void RequestPermission(string[] permissionNames, AndroidPermissionCallback callback)
    {
        if (callback == null || callback.denied == null) return;
        foreach (string name in permissionNames) callback.denied(name);
    }
}
