using System;
using TMPro;
using UnityEngine;

/// <summary>
/// A question with a title: what runs when the player confirms, and what runs when they cancel.
/// </summary>
public class WConfirmationData
{
    public string title;
    public string message;
    public Action onConfirm;
    public Action onCancel;

    public WConfirmationData(string title, string message, Action onConfirm, Action onCancel = null)
    {
        this.title = title;
        this.message = message;
        this.onConfirm = onConfirm;
        this.onCancel = onCancel;
    }
}

/// <summary>
/// Asks the player to confirm: "yes" runs the confirm callback, "no" or "close" the cancel callback, each once the
/// window has closed.
/// </summary>
public class WConfirmation : MonoBehaviour
{
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI messageText;

    WConfirmationData data;

    void InitWithData(WConfirmationData data)
    {
        this.data = data;
        titleText.SetText(data.title);
        messageText.SetText(data.message);
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        Action action = btnName == "yes" ? data.onConfirm : data.onCancel;
        GetComponent<WindowController>().CloseWindow(true, true, action);
    }
}
