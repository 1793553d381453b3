/*
 * Shows progress of total spending toward the next VIP level as a slider and a label. The display
 * is redrawn when spending is added or the level rises.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Lean.Localization;

public class VIPPanelController : MonoBehaviour
{
    public Slider slider;
    public TextMeshProUGUI progressText;

    /// <summary>
    /// Subscribed only while enabled; what a hidden panel missed is shown when it is enabled again.
    /// </summary>
    void OnEnable()
    {
        UpdateDisplay();

        Singleton<Core>.Instance.vipRewardManager.OnSpendingAdded += UpdateDisplay;
        Singleton<Core>.Instance.vipRewardManager.OnVIPLevelIncreased += UpdateDisplay;
    }

    void OnDisable()
    {
        if (Core.isQuitting) return;

        Singleton<Core>.Instance.vipRewardManager.OnSpendingAdded -= UpdateDisplay;
        Singleton<Core>.Instance.vipRewardManager.OnVIPLevelIncreased -= UpdateDisplay;
    }

    void Start()
    {
        UpdateDisplay();
    }

    public void UpdateDisplay()
    {
        // The threshold for the previous level index is the floor of the current band. With 100
        // needed there, 300 needed for the next level and 160 spent, the label shows 60 of 200 and
        // the slider shows 0.3.
        float vipSpendNeeded = Singleton<Core>.Instance.vipRewardManager.GetSpendingNeeded(SaveManager.playerData.vipLevel - 1);

        if (Singleton<Core>.Instance.vipRewardManager.IsLevelMaxed())
        {
            progressText.text = LeanLocalization.GetTranslationText("maxed");
            slider.value = 1;
        }
        else
        {
            var left = SaveManager.playerData.totalSpending - vipSpendNeeded;
            var right = Singleton<Core>.Instance.vipRewardManager.GetSpendingNeeded(SaveManager.playerData.vipLevel) - vipSpendNeeded;
            // "N" uses the current culture's group separator and decimal digits.
            progressText.text = "$ " + left.ToString("N") + " / $ " + right.ToString("N");
            slider.value = left / right;
        }
    }
}
