using System;
using UnityEngine;

/// <summary>
/// Sits on every window prefab; opens and closes the window through the WindowManager.
/// </summary>
public class WindowController : MonoBehaviour
{
    public void ShowWindow(bool ignoreTransition = false)
    {
        Singleton<Core>.Instance.windowManager.Open(this, null);
    }

    public void CloseWindow(bool showTransition = true, bool destroy = true, Action onClosed = null)
    {
        Singleton<Core>.Instance.windowManager.CloseWindow(this, showTransition, destroy, onClosed);
    }
}
