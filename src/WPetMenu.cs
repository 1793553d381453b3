/*
 * Pet menu window with a close button, a rename button that opens the rename window on top, and a
 * dress-up button that swaps this window for the dress-up window. It shows the saved pet name each
 * time it runs OnWindowActivated.
 */
using UnityEngine;
using Lean.Localization;
using TMPro;

public class WPetMenu : MonoBehaviour
{
    public TextMeshProUGUI petText;

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click", false, 0, float.MaxValue, float.MaxValue, new Vector3(), null, SoundDuckingSetting.DoNotDuck, 0, 1f);
        switch (btnName)
        {
            case "close":
                Core.Instance.windowManager.CloseActiveWindow();
                break;
            case "change_name":
                Core.Instance.windowManager.ShowWindow("Home/WChangePetName", false);
                break;
            case "dress_up":
                Core.Instance.windowManager.CloseActiveWindow(false);
                Core.Instance.windowManager.ShowWindow("Home/WDressUp");
                break;
            default:
                break;
        }
    }

    void OnWindowActivated() 
    {
        // Falls back to "Default" when the saved name is null or empty.
        string petName = "Default";
        if (SaveManager.playerData.petName != null && SaveManager.playerData.petName.Length > 0) 
        {
            petName = SaveManager.playerData.petName;
        }
        petText.SetText(petName);
    }
}
