using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks before an item of the player's storage is sent to the visited friend: the item's icon, the question and a note;
/// its confirm button runs actionConfirm.
/// </summary>
public class WConfirmSendItem : MonoBehaviour
{
    public Image imgItem;
    public TextMeshProUGUI txtConfirm;
    public TextMeshProUGUI txtMessage;
    public Action actionConfirm;

    /// <summary>The item by its icon's name.</summary>
    public void SetItem(string textureName)
    {
        imgItem.sprite = Singleton<Core>.Instance.iconsAtlas[textureName];
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        switch (btnName)
        {
            case "confirm":
                if (actionConfirm != null) actionConfirm();
                break;
            case "cancel":
            case "close":
                GetComponent<WindowController>().CloseWindow();
                break;
        }
    }
}
