using System.Collections.Generic;
using System.Linq;
using Google2u;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The decorate mode's shop: a button per decor category (DecorID) and the options panel of one category, where an
/// owned option is put in use and another's blueprint is bought, to be built with materials from the blueprint buttons.
/// </summary>
public class DecorShopManager : MonoBehaviour
{
    public GameObject decorateOptionsPanel;
    public Image[] decorateButtonImages;
    public TextMeshProUGUI[] optionTexts;

    int category;

    /// <summary>A category button: lists the original decor and the category's options.</summary>
    public void OpenOptionsPanel(int category)
    {
        this.category = category;
        List<DecorDataRow> rows = DecorData.Instance.Rows.Where(r => r._CategoryIdx == category).ToList();
        for (int option = 0; option < optionTexts.Length; option++)
        {
            optionTexts[option].transform.parent.gameObject.SetActive(option <= rows.Count);
            if (option <= rows.Count)
            {
                optionTexts[option].text = OptionText(option);
            }
        }
        decorateOptionsPanel.SetActive(true);
    }

    string OptionText(int option)
    {
        DecorManager decor = Singleton<Core>.Instance.decorManager;
        string name = option == 0 ? LeanLocalization.GetTranslationText("decor_original") : decor.GetDecorName(category, option);
        string state;
        if (SaveManager.playerData.decorItemLevel[category] == option) state = "decor_in_use";
        else if (decor.IsOwned(category, option)) state = "use";
        else if (decor.IsPending(category, option)) state = "decor_blueprint";
        else return name + "\n" + Utilities.GetIcon("money") + " " + Utilities.AddCommas(DecorManager.GetRow(category, option)._Price);
        return name + "\n" + LeanLocalization.GetTranslationText(state);
    }

    /// <summary>An option of the panel: an owned one is put in use, another's blueprint is bought.</summary>
    public void OnOptionClick(int option)
    {
        SoundManager.PlaySFX("button_click");
        Core core = Singleton<Core>.Instance;
        if (core.decorManager.IsOwned(category, option))
        {
            GameObject.FindGameObjectWithTag("GameController").GetComponent<HomeSceneController>().decorItemsController.ChangeDecor(category, option);
            core.decorManager.Use(category, option);
        }
        else if (!core.decorManager.IsPending(category, option) && !core.decorManager.BuyBlueprint(category, option))
        {
            core.coinsManager.ShowNotEnoughInfo(false);
        }
        OpenOptionsPanel(category);
        UpdateDecorateButtonSprites();
    }

    public void CloseOptionsPanel()
    {
        decorateOptionsPanel.SetActive(false);
    }

    /// <summary>Marks the buttons of the categories that have a pending blueprint.</summary>
    public void UpdateDecorateButtonSprites()
    {
        List<PairInt> pending = Singleton<Core>.Instance.decorManager.GetPendingBlueprints();
        for (int i = 0; i < decorateButtonImages.Length; i++)
        {
            decorateButtonImages[i].sprite = Singleton<Core>.Instance.windowAtlas[pending.Any(p => p.first == i) ? "btn_yellow" : "btn_blue"];
        }
    }
}
