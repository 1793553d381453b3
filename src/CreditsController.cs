using UnityEngine;

/// <summary>
/// The title screen's credits panel.
/// </summary>
public class CreditsController : MonoBehaviour
{
    public bool isShowing;

    public void Show()
    {
        gameObject.SetActive(true);
        isShowing = true;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        isShowing = false;
    }
}
