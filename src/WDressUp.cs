/*
 * Runs the pet dress-up window, which has six costume categories with seven options each, read
 * from a table whose row index is category * 7 + option. The saved data holds a worn level per
 * category (0 means nothing, level n means option n - 1) and a per-category bitmask of options
 * already made. UpdateDesc redraws the item panel from the two selection indexes and sets the
 * preview to the browsed option. OnButtonClick moves those indexes, crafts from pieces, or wears
 * and removes outfits through UseOutfit, which changes the scene's live cat, saves locally and
 * pushes the levels online when logged in.
 */
using UnityEngine;
using TMPro;
using PlayFab.ClientModels;
using PlayFab;
using UnityEngine.Audio;
using System;
using Lean.Localization;
using DG.Tweening;
using UnityEngine.UI;

public class WDressUp : MonoBehaviour
{
    public GameObject catPanel;
    public GameObject emmaPanel;
    
    public Image catTabImg;
    public Image emmaTabImg;
    public TextMeshProUGUI catNameText;
    public CatCharacterController catPreviewController;
    public TextMeshProUGUI petOutfitInfoText;

    public Image itemImg;
    public TextMeshProUGUI itemTitleText;
    public TextMeshProUGUI itemDescText;
    public GameObject leftButton;
    public GameObject rightButton;
    public Image[] categoryBtnImages;
    public Image mainButtonImage;
    public LeanLocalizedTextMeshPro mainButtonLocalizedText;

    /// <summary>
    /// Category in use, 0..5; the dressN buttons pick it by digit.
    /// </summary>
    int categorySelectionIndex;
    /// <summary>
    /// Browsed option, 0..6; the worn level for it is this value plus one.
    /// </summary>
    int optionsSelectionIndex;

    void Start()
    {
        string petName = "Default";
        if (SaveManager.playerData.petName != null && SaveManager.playerData.petName.Length > 0) 
        {
            petName = SaveManager.playerData.petName;
        }
        catNameText.SetText(petName);
        for (int i = 0; i < 6; i++) 
        {
            catPreviewController.SetItem(i, SaveManager.playerData.catCostumeLevel[i]);
        }

        categorySelectionIndex = 0;
        // Opens on the worn option, so saved level 3 shows option 2, and level 0 (nothing worn)
        // falls back to option 0.
        optionsSelectionIndex = Mathf.Max(0, SaveManager.playerData.catCostumeLevel[categorySelectionIndex] - 1);
        UpdateDesc();
    }

    /// <summary>
    /// Applies level to the category in use on the cat found by the GameController tag, where 0
    /// takes the outfit off. The short reaction animation plays only when putting something on
    /// while track 0 is idle, and a 1 second delayed call returns it to the looping idle. The whole
    /// level array is then saved and, if logged in, sent online; the success and error callbacks do
    /// nothing.
    /// </summary>
    public void UseOutfit(int level)
    {
        HomeSceneController controller = GameObject.FindGameObjectWithTag("GameController").GetComponent<HomeSceneController>();
        controller.catController.SetItem(categorySelectionIndex, level);

        if (level > 0 && catPreviewController.skeletonGraphic.AnimationState.GetCurrent(0).Animation.name.Contains("idle")) 
        {
            catPreviewController.skeletonGraphic.AnimationState.SetAnimation(0, "spoiled_HD", false);
            DOVirtual.DelayedCall(1f, () =>
            {
                catPreviewController.skeletonGraphic.AnimationState.SetAnimation(0, "idle_HD", true);
            }, false);
        }
        SaveManager.playerData.catCostumeLevel[categorySelectionIndex] = level;
        SaveManager.SaveGame();
        if (PlayfabManager.IsLoggedIn) 
        {
            Core.Instance.playfabManager.UpdateCatData(SaveManager.playerData.catCostumeLevel, (UpdateUserDataResult result) =>
            {
            }, (PlayFabError error) =>
            {
            });
        }
    }

    public void UpdateDesc() 
    {
        // Example: category 2, option 3 reads row 2 * 7 + 3 = 17.
        Google2u.CatOutfitRow data = Google2u.CatOutfit.Instance.Rows[categorySelectionIndex * 7 + optionsSelectionIndex];
        
        // A row with no pieces counts as an event outfit, which cannot be crafted here.
        bool isEventOutfit = data._Pieces.Count <= 0;
        petOutfitInfoText.text = LeanLocalization.GetTranslationText(isEventOutfit ?"pet_decor_info_event" : "pet_decor_info");
        itemTitleText.SetText(data._Name);
        //UPDATE LEFT AND RIGHT BUTTONS
        leftButton.SetActive(optionsSelectionIndex > 0);
        // These buttons are the only bounds on optionsSelectionIndex, since left and right in
        // OnButtonClick step without checks.
        rightButton.SetActive(optionsSelectionIndex < 6);
        // The icon key ends in the 1-based option, so option 0 looks up "_1_icon" after the
        // category texture name.
        itemImg.sprite = Core.Instance.iconsAtlas[CatCharacterController.TEXTURE_NAMES[categorySelectionIndex] + "_" + (optionsSelectionIndex + 1) + "_icon"];
        itemImg.SetNativeSize();

        // The preview shows the browsed option even when it is not owned; switching category
        // restores the saved level.
        catPreviewController.SetItem(categorySelectionIndex, optionsSelectionIndex + 1);

        // Owned when bit optionsSelectionIndex is set in the category mask.
        if (Utilities.TestBinaryIntValue(SaveManager.playerData.catCostumeBought[categorySelectionIndex], optionsSelectionIndex))
        {
            mainButtonImage.gameObject.SetActive(true);
            itemDescText.gameObject.SetActive(true);
            // The worn option offers take-off on green; any other owned option offers use on blue.
            if (SaveManager.playerData.catCostumeLevel[categorySelectionIndex] == optionsSelectionIndex + 1)
            {
                mainButtonLocalizedText.PhraseName = "put_off";
                mainButtonImage.sprite = Core.Instance.windowAtlas["btn_light_green"];
            }
            else 
            {
                mainButtonLocalizedText.PhraseName = "use";
                mainButtonImage.sprite = Core.Instance.windowAtlas["btn_blue"];
            }
            // The raw saved name is used here, not the "Default" fallback.
            itemDescText.SetText(data._Description.Replace("(cat_name)", SaveManager.playerData.petName));
        }
        else 
        {
            // Unowned event outfits hide the button and description.
            mainButtonImage.gameObject.SetActive(!isEventOutfit);
            itemDescText.gameObject.SetActive(!isEventOutfit);
            mainButtonLocalizedText.PhraseName = "craft";
            mainButtonImage.sprite = Core.Instance.windowAtlas["btn_red"];
            int pieceOwnedCount = Core.Instance.storageManager.GetItemCount(StorageItemType.PetItem, data._Name);
            string countColor = "red";
            // Five pieces are needed, the same count removed when crafting.
            bool isEnough = pieceOwnedCount >= 5;
            if (isEnough)
                countColor = "green";
            // Example: 3 pieces gives "3/5" in red, 5 or more is green.
            itemDescText.SetText("<color=" + countColor + ">" + LeanLocalization.GetTranslationText("current_pieces").Replace("{0}", pieceOwnedCount + "/5") + "</color>");
            // Overrides the red set above; a red sprite is what blocks the main button.
            mainButtonImage.sprite = Core.Instance.windowAtlas[isEnough ? "btn_blue" : "btn_red"];
        }
    }

    public void OnButtonClick(string btnName) 
    {
        SoundManager.PlaySFX("button_click", false, 0, float.MaxValue, float.MaxValue, new Vector3(), null, SoundDuckingSetting.DoNotDuck, 0, 1f);
        if (btnName.StartsWith("dress")) 
        {
            // The sixth character is the category digit, so "dress3" selects 3.
            int tabSel = (int)char.GetNumericValue(btnName[5]);
            if (categorySelectionIndex == tabSel)
                return;
            // Red marks the chosen tab, blue the one left.
            categoryBtnImages[tabSel].sprite = Core.Instance.windowAtlas["btn_red"];
            categoryBtnImages[categorySelectionIndex].sprite = Core.Instance.windowAtlas["btn_blue"];
            // Puts the old category's preview back to its saved level before moving on.
            catPreviewController.SetItem(categorySelectionIndex, SaveManager.playerData.catCostumeLevel[categorySelectionIndex]);
            categorySelectionIndex = tabSel;
            optionsSelectionIndex = Mathf.Max(0, SaveManager.playerData.catCostumeLevel[categorySelectionIndex] - 1);
            UpdateDesc();
        }
        else 
        {
            switch (btnName) 
            {
                case "close":
                    Core.Instance.windowManager.CloseActiveWindow();
                    break;
                case "left":
                    optionsSelectionIndex--;
                    UpdateDesc();
                    break;
                case "right":
                    optionsSelectionIndex++;
                    UpdateDesc();
                    break;
                case "main_button":
                    // Blocks crafting without enough pieces, relying on the atlas sprite name
                    // matching "btn_red".
                    if (mainButtonImage.sprite.name == "btn_red") 
                        break;
                    if (mainButtonLocalizedText.PhraseName == "craft") 
                    {
                        // Takes the five pieces, sets the owned bit, saves, then redraws so the
                        // button turns to use.
                        Core.Instance.storageManager.RemoveItem(StorageItemType.PetItem, Google2u.CatOutfit.Instance.Rows[categorySelectionIndex * 7 + optionsSelectionIndex]._Name, 5);
                        SaveManager.playerData.catCostumeBought[categorySelectionIndex] = Utilities.SetBinaryIntValue(SaveManager.playerData.catCostumeBought[categorySelectionIndex], optionsSelectionIndex);
                        SaveManager.SaveGame();
                        UpdateDesc();
                    }
                    else if (mainButtonLocalizedText.PhraseName == "use") 
                    {
                        UseOutfit(optionsSelectionIndex + 1);
                        UpdateDesc();
                    }
                    else if (mainButtonLocalizedText.PhraseName == "put_off") 
                    {
                        // Taking off saves level 0, but UpdateDesc then previews the browsed
                        // option again, so the preview is cleared after it.
                        UseOutfit(0);
                        UpdateDesc();
                        catPreviewController.SetItem(categorySelectionIndex, 0);
                    }
                    break;
                case "edit_name":
                    Core.Instance.windowManager.ShowWindow("Home/WChangePetName", false);
                    break;
                case "cat_tab":
                    // Only swaps when the cat panel is hidden; the plain background marks the
                    // active tab.
                    if (!catPanel.activeSelf) 
                    {
                        catPanel.SetActive(true);
                        emmaPanel.SetActive(false);
                        catTabImg.sprite = Core.Instance.windowAtlas["bg_plain"];
                        emmaTabImg.sprite = Core.Instance.windowAtlas["bg_brown"];
                    }
                    break;
                case "emma_tab":
                    if (!emmaPanel.activeSelf) 
                    {
                        emmaPanel.SetActive(true);
                        catPanel.SetActive(false);
                        emmaTabImg.sprite = Core.Instance.windowAtlas["bg_plain"];
                        catTabImg.sprite = Core.Instance.windowAtlas["bg_brown"];
                    }
                    break;
                default:
                    break;
            }
        }
    }

    void OnWindowActivated() 
    {
        // Same name fallback as Start, re-read each time this runs.
        string petName = "Default";
        if (SaveManager.playerData.petName != null && SaveManager.playerData.petName.Length > 0) 
        {
            petName = SaveManager.playerData.petName;
        }
        catNameText.SetText(petName);
    }
}
