using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Opens windows from Resources/Windows on the scene's canvas and keeps them in a stack: the window below the top
/// one is told when it is covered and when it is on top again.
/// </summary>
public class WindowManager
{
    readonly List<WindowController> stack = new List<WindowController>();
    readonly Dictionary<WindowController, Action> closedActions = new Dictionary<WindowController, Action>();
    GameObject canvas;

    /// <summary>The window on top, or null when none is open.</summary>
    public GameObject currentActiveWindow
    {
        get
        {
            WindowController top = Top();
            return top != null ? top.gameObject : null;
        }
    }

    WindowController Top()
    {
        stack.RemoveAll(w => w == null);
        return stack.Count > 0 ? stack[stack.Count - 1] : null;
    }

    Transform Canvas()
    {
        if (canvas == null)
        {
            canvas = GameObject.Find("Canvas") ?? new GameObject("Canvas", typeof(Canvas));
        }
        return canvas.transform;
    }

    /// <summary>Opens "Windows/" + path, hands it data through InitWithData and runs onClosed when it closes.</summary>
    public GameObject ShowWindow(string path, object data = null, bool showTransition = true, Action onClosed = null)
    {
        GameObject prefab = Resources.Load<GameObject>("Windows/" + path);
        GameObject window = UnityEngine.Object.Instantiate(prefab, Canvas(), false);
        window.name = prefab.name;
        WindowController controller = window.GetComponent<WindowController>();
        if (onClosed != null) closedActions[controller] = onClosed;
        Open(controller, data);
        return window;
    }

    /// <summary>Opens a window that was made in code.</summary>
    public void ShowWindow(WindowController window)
    {
        Open(window, null);
    }

    internal void Open(WindowController window, object data)
    {
        if (stack.Contains(window)) return;
        if (window.transform.parent == null) window.transform.SetParent(Canvas(), false);
        window.name = window.name.Replace("(Clone)", "");

        WindowController below = Top();
        if (below != null) below.gameObject.SendMessage("OnWindowDeactivated", SendMessageOptions.DontRequireReceiver);

        stack.Add(window);
        window.gameObject.SetActive(true);
        if (data != null) window.gameObject.SendMessage("InitWithData", data, SendMessageOptions.DontRequireReceiver);
        window.StartCoroutine(SendOpened(window));
    }

    /// <summary>A window is opened, and so active, once its opening has played: on its first frame, after its Start.</summary>
    IEnumerator SendOpened(WindowController window)
    {
        yield return null;
        window.gameObject.SendMessage("OnWindowOpened", SendMessageOptions.DontRequireReceiver);
        window.gameObject.SendMessage("OnWindowActivated", SendMessageOptions.DontRequireReceiver);
    }

    public void CloseActiveWindow(bool showTransition = true, Action onClosed = null)
    {
        WindowController top = Top();
        if (top != null) CloseWindow(top, showTransition, true, onClosed);
    }

    /// <summary>Closes a window: it gets OnWindowClosed, the window below is active again, then the callbacks run.</summary>
    public void CloseWindow(WindowController window, bool showTransition = true, bool destroy = true, Action onClosed = null)
    {
        if (window == null) return;
        bool wasTop = Top() == window;
        stack.Remove(window);

        window.gameObject.SendMessage("OnWindowClosed", SendMessageOptions.DontRequireReceiver);
        window.gameObject.SetActive(false);

        WindowController below = Top();
        if (wasTop && below != null)
        {
            below.gameObject.SendMessage("OnWindowActivated", SendMessageOptions.DontRequireReceiver);
            below.gameObject.SendMessage("OnWindowReactivated", SendMessageOptions.DontRequireReceiver);
        }

        Action registered;
        if (closedActions.TryGetValue(window, out registered))
        {
            closedActions.Remove(window);
            registered();
        }
        if (onClosed != null) onClosed();
        if (destroy) UnityEngine.Object.Destroy(window.gameObject);
    }

    /// <summary>Shows a message in AllScene/WInfo; onClose runs when it is closed.</summary>
    public void ShowInfo(string message, string title = null, bool closeable = true, Action onClose = null)
    {
        WInfo info = CreateAndShowMessageDialog(message, closeable);
        if (title != null) info.SetTitle(title);
        if (onClose != null) closedActions[info.GetComponent<WindowController>()] = onClose;
    }

    /// <summary>Opens AllScene/WInfo with a message; with isLoading it is a wait indicator.</summary>
    public WInfo CreateAndShowMessageDialog(string message = null, bool closeable = true, bool isLoading = false)
    {
        WInfo info = ShowWindow("AllScene/WInfo").GetComponent<WInfo>();
        info.SetMessage(message);
        info.SetCloseable(closeable);
        info.SetIsLoading(isLoading);
        return info;
    }

    /// <summary>The open window that has a T, or null.</summary>
    public T GetWindowController<T>() where T : Component
    {
        stack.RemoveAll(w => w == null);
        return stack.Select(w => w.GetComponents<T>().FirstOrDefault()).LastOrDefault(c => c != null);
    }
}
