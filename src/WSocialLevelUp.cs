/*
 * Shows the social level-up reward window. On Start it spins a light graphic, fills in the reached
 * level and a localized message, and lays out an icon and amount for the single max-social-energy
 * reward. Closing the window grants that reward, refreshes the optional influence panel and adds
 * the social energy manager's maximum value to current energy. Start registers the window as
 * unblockable and OnWindowClosed removes it again, so the two calls pair up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using Lean.Localization;

public class WSocialLevelUp : MonoBehaviour
{
    public Transform lightTransform;

    public GameObject firstItem;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI descText;
    public GameObject influencePanel;

    /// <summary>
    /// Filled in Start and granted only in OnWindowClosed, so the reward is applied on close, not
    /// when the window opens.
    /// </summary>
    private List<RegularData> rewards;

    private void Start()
    {
        rewards = new List<RegularData>();

        // Turns the light by -360 degrees every 10 seconds at constant speed and loops forever
        // (-1); OnWindowClosed kills it through its transform target.
        lightTransform.DORotate(new Vector3(0, 0, -360), 10, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);

        levelText.SetText(SaveManager.playerData.socialLevel.ToString());


        descText.SetText(LeanLocalization.GetTranslationText("reached_level").Replace("{0}", SaveManager.playerData.socialLevel.ToString()) + "\n" + LeanLocalization.GetTranslationText("your_reward"));

        int maxSocialEnergyChange = Core.Instance.influenceManager.GetMaxSocialEnergyChange();
        rewards.Insert(0, new RegularData { type = RegularType.MaxSocialEnergy, amount = maxSocialEnergyChange, name = "Max Social Energy", texture = "social_energy" });

        GameObject[] items = new GameObject[rewards.Count];
        // Only the max-social-energy entry is in the list, so this loop runs once and reuses
        // firstItem itself; any later entry would get a clone under the same parent.
        for (int i = 0; i < rewards.Count; i++)
        {
            items[i] = i > 0 ? Instantiate(firstItem, firstItem.transform.parent) : firstItem;

            Image img = items[i].transform.Find("Image").GetComponent<Image>();
            TextMeshProUGUI count = items[i].transform.Find("Count").GetComponent<TextMeshProUGUI>();

            img.sprite = Core.Instance.iconsAtlas[rewards[i].texture];
            // The sprite is first set to its own pixel size and then passed to FitImageIntoRect
            // with a 70 by 70 bound.
            img.SetNativeSize();
            Utilities.FitImageIntoRect(img, 70, 70);

            if (rewards[i].type == RegularType.MaxSocialEnergy)
            {
                // With an amount of 5 this shows the localized "max" word followed by " +5"; other
                // reward types would show "x5".
                count.SetText(LeanLocalization.GetTranslationText("max") + " +" + rewards[i].amount);
            }
            else
            {
                count.SetText("x" + rewards[i].amount);
            }
        }

        Core.Instance.SetUnblockableObject(gameObject);
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        switch (btnName)
        {
            case "close":
            case "ok":
                Core.Instance.windowManager.CloseActiveWindow();
                break;
        }
    }

    void OnWindowClosed()
    {
        Core.Instance.RemoveUnblockableObject(gameObject);

        if (influencePanel != null)
        {
            influencePanel.GetComponent<InfluencePanelController>().UpdateValue();
        }

        DOTween.Kill(lightTransform);

        Utilities.AddRegular(rewards, true);

        // Runs after the rewards are granted and adds an amount equal to the manager's current
        // maximum.
        Core.Instance.socialEnergyManager.Add(Core.Instance.socialEnergyManager.GetMaxValue());
    }
}
