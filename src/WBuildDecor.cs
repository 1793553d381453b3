/*
 * Shows one decor row's name and a line per material with the amount owned against the amount
 * needed. "build" asks the decor manager to build it. On success the home scene shows the decor
 * and the window closes. Otherwise a message about missing materials is shown.
 */
using System.Linq;
using Google2u;
using Lean.Localization;
using TMPro;
using UnityEngine;

/// <summary>
/// A pending blueprint (its DecorDataRow): the materials it needs against those owned, and the build that spends them
/// and puts the decor in use.
/// </summary>
public class WBuildDecor : MonoBehaviour
{
    public TextMeshProUGUI txtName;
    public TextMeshProUGUI txtMaterials;

    DecorDataRow row;

    void InitWithData(DecorDataRow row)
    {
        this.row = row;
        txtName.text = row._Name;
        // Each line reads "name owned/needed", one material per line, in the order the row lists
        // them.
        txtMaterials.text = string.Join("\n", Utilities.ParseRegular(row._Materials, ParseRegularFormat.NormalWithAmount)
            .Select(m => m.name + " " + Utilities.GetRegularOwned(m) + "/" + m.amount));
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        switch (btnName)
        {
            case "close":
                GetComponent<WindowController>().CloseWindow();
                break;
            case "build":
                // When Build returns false, the window stays open and the info message is shown.
                if (Singleton<Core>.Instance.decorManager.Build(row._CategoryIdx, row._OptionsIdx))
                {
                    // The scene is changed only after Build succeeds, and this needs an object
                    // tagged "GameController" that has a HomeSceneController.
                    GameObject.FindGameObjectWithTag("GameController").GetComponent<HomeSceneController>().decorItemsController.ChangeDecor(row._CategoryIdx, row._OptionsIdx);
                    GetComponent<WindowController>().CloseWindow();
                }
                else
                {
                    Singleton<Core>.Instance.windowManager.ShowInfo(LeanLocalization.GetTranslationText("not_enough_materials"));
                }
                break;
        }
    }
}
