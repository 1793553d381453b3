using TMPro;
using UnityEngine;

/// <summary>
/// A message window: a title, a message and an OK button, or a wait indicator that cannot be closed.
/// Data: "message" or "title|message".
/// </summary>
public class WInfo : MonoBehaviour
{
    public TextMeshProUGUI titleText;
    public TextMeshProUGUI messageText;
    public GameObject okButton;
    public GameObject loadingIndicator;

    void InitWithData(string data)
    {
        string[] parts = data.Split('|');
        if (parts.Length > 1)
        {
            SetTitle(parts[0]);
            SetMessage(parts[1]);
        }
        else
        {
            SetMessage(parts[0]);
        }
    }

    public void SetTitle(string title)
    {
        titleText.text = title;
    }

    public void SetMessage(string message)
    {
        messageText.text = message;
    }

    public void SetCloseable(bool closeable = true)
    {
        okButton.SetActive(closeable);
    }

    public void SetIsLoading(bool isLoading)
    {
        loadingIndicator.SetActive(isLoading);
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        if (btnName == "ok" || btnName == "close")
        {
            GetComponent<WindowController>().CloseWindow();
        }
    }
}
