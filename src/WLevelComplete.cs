/*
 * Shows the solitaire round summary and holds its energy reward until the player leaves.
 * InitWithData writes the summary, hides it, and lets AnimationCor reveal it one character per
 * frame; it also fills dropItemList. The map button passes that list and AddItemAfterLoad to the
 * level-select scene load. Play again first takes a ticket, then grants the list at once and
 * reloads solitaire through PlayAgainCor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using Lean.Localization;
using TMPro;

public class WLevelComplete : MonoBehaviour 
{
    public GameObject ticketPanel;
    public TextMeshProUGUI summaryText;
    public TextMeshProUGUI playAgainText;
    
    List<RegularData> dropItemList;

    private void Start()
    {
        Core.Instance.ticketManager.SetPanel(ticketPanel, true, true);
    }

    private void InitWithData(SolitaireCompleteData data)
    {
        Time.timeScale = 1f;
        
        int multiplier = 1;

        if (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMinigameReward))
        {
            multiplier *= 2;
        }

        // Hides every character so AnimationCor can reveal the summary one at a time.
        summaryText.maxVisibleCharacters = 0;

        // The reward is a quarter of max energy using integer division, then doubled by the
        // booster: a max of 102 gives 25, or 50 with DoubleMinigameReward.
        int energyReward = Core.Instance.energyManager.GetMaxValue() / 4;
        energyReward *= multiplier;
        
        // Energy reward
        System.Text.StringBuilder sb = new System.Text.StringBuilder(50);
        
        // With the booster active, the shown number is halved back and " x2" is appended, so a
        // granted 50 reads as "25 x2".
        sb.AppendLine(LeanLocalization.GetTranslationText("card_solved").Replace("{0}", data.solve.ToString()))
            .AppendLine(LeanLocalization.GetTranslationText("max_combo").Replace("{0}", data.combo.ToString())).AppendLine("-----------------------------------")
            .AppendLine(LeanLocalization.GetTranslationText("energy_earned")
                .Replace("{0}", Utilities.GetIcon("energy") + (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMinigameReward) ? 
                                                               ((int)(energyReward / 2f)).ToString()
                                                               + " x2" : energyReward.ToString())));

        summaryText.SetText(sb);

        dropItemList = new List<RegularData>();
        dropItemList.AddRange(Utilities.ParseRegular(energyReward + " Energy", ParseRegularFormat.NormalWithAmount));
        
        StartCoroutine("AnimationCor");
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        
        switch (btnName)
        {
            case "map":
                Core.Instance.LoadScene(SceneID.LevelSelectScene, AddItemAfterLoad, dropItemList);
                break;
            case "play again":
                if (Core.Instance.ticketManager.TrySubtract(1, true))
                {
                    Utilities.AddRegular(dropItemList, false);
                    StartCoroutine("PlayAgainCor");    
                }
                break;
        }
    }

    public void AddItemAfterLoad(object items)
    {
        // The items are granted 0.1 seconds after the callback fires, not inside it.
        DOVirtual.DelayedCall(0.1f, () =>
        {
            Utilities.AddRegular((List<RegularData>) items, true);
        });
    }

    public IEnumerator PlayAgainCor()
    {
        Core.Instance.blockInput = true;
        // WaitForSeconds runs on scaled time, which InitWithData set to 1, so input stays blocked
        // for one second before the reload.
        yield return new WaitForSeconds(1f);
        Core.Instance.blockInput = false;
        Core.Instance.LoadScene(SceneID.SolitaireScene);  
        
    }

    public IEnumerator AnimationCor()
    {
        // Waits one frame so TextMeshPro has laid out the new text and characterCount is filled
        // in.
        yield return null;

        int summaryTextLength = summaryText.textInfo.characterCount;

        while (summaryText.maxVisibleCharacters < summaryTextLength)
        {
            yield return null;

            summaryText.maxVisibleCharacters ++;
        }
    }

    private void OnWindowClosed()
    {
        Time.timeScale = 1f;
        Core.Instance.ticketManager.SetPanelToNull();
    }
}
