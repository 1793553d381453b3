/*
 * Asks the player to confirm using an amulet as a booster. InitWithData fills in the name,
 * description and icon for the given AmuletID. The "yes" button sets a flag before closing, so
 * OnWindowClosed calls UseAsBooster only then; "close" leaves the flag false and nothing is used.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WUseBooster : MonoBehaviour 
{
    public TextMeshProUGUI desc;
    public TextMeshProUGUI boosterDesc;
    public TextMeshProUGUI yesBtnText;
    public Button yesBtn;
    public Image boosterImg;
    
    AmuletID amuletID;
    bool useBooster; // Used when window close

    private void InitWithData(AmuletID id)
    {
        amuletID = id;
        desc.SetText(Lean.Localization.LeanLocalization.GetTranslationText("confirm_use").Replace("{0}", 
            Core.Instance.amuletsManager.GetName(id)));
        
        string description = Core.Instance.amuletsManager.GetDescription(id);
        boosterDesc.SetText(description);
        // The icon key is the amulet name converted by TitleCaseToSnakeCase, so the atlas needs a
        // sprite under that key.
        boosterImg.sprite = Core.Instance.iconsAtlas[Utilities.TitleCaseToSnakeCase(Core.Instance.amuletsManager.GetName(id))];
        boosterImg.SetNativeSize();
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        
        switch (btnName)
        {
            case "close":
                GetComponent<WindowController>().CloseWindow();
                break;
            case "yes":
                useBooster = true;
                GetComponent<WindowController>().CloseWindow();
                break;
        }
    }

    private void OnWindowClosed()
    {
        if (useBooster)
        {
            Core.Instance.amuletsManager.UseAsBooster(amuletID);
        }
    }
}
