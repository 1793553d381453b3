// Stand-in for the AndroidPermissionsManager script (runtime permissions through Java): every permission is granted.
using System;

public class AndroidPermissionCallback
{
    readonly Action<string> onGranted;

    // The denied callback is never called: the stand-in grants every request.
    public AndroidPermissionCallback(Action<string> onGrantedCallback, Action<string> onDeniedCallback)
    {
        onGranted = onGrantedCallback;
    }

    internal void OnPermissionGranted(string permissionName) => onGranted?.Invoke(permissionName);
}

public static class AndroidPermissionsManager
{
    public static bool IsPermissionGranted(string permissionName) => true;

    public static void RequestPermission(string[] permissionNames, AndroidPermissionCallback callback)
    {
        foreach (var name in permissionNames) callback.OnPermissionGranted(name);
    }
}
