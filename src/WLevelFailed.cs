/*
 * Shows the result of a failed solitaire round and offers two exits. InitWithData builds a
 * summary, stores an energy reward in dropItemList and starts a coroutine that reveals the summary
 * one character per frame. Going to the map hands the list to the level-select load, which grants
 * it after loading. Playing again spends a ticket, grants the reward at once and reloads
 * solitaire.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Lean.Localization;
using TMPro;

public class WLevelFailed : MonoBehaviour
{
    public GameObject ticketPanel;
    public TextMeshProUGUI summaryText, playAgainText;

    private List<RegularData> dropItemList;

    private void Start()
    {
        Singleton<Core>.Instance.ticketManager.SetPanel(ticketPanel, true, true);
    }

    private void InitWithData(SolitaireCompleteData data)
    {
        int multiplier = 1;

        if (Singleton<Core>.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMinigameReward))
        {
            multiplier *= 2;
        }

        // Hidden before the text is set, so nothing shows until AnimationCor reveals it.
        summaryText.maxVisibleCharacters = 0;

        // Reward is 15% of max energy, truncated: a max of 100 gives 15, and a max of 33 gives 4
        // (4.95 cut down). The double booster makes 15 into 30.
        int solvedObjectiveAmount = (int)(Singleton<Core>.Instance.energyManager.GetMaxValue() * 0.15f);
        solvedObjectiveAmount *= multiplier;

        StringBuilder summaryStringBuilder = new StringBuilder(50);
        // With the booster the amount is already doubled, so it is halved again to show the base
        // value followed by x2, for example 15 x2 for a stored 30.
        summaryStringBuilder
            .AppendLine(LeanLocalization.GetTranslationText("card_solved").Replace("{0}", data.solve.ToString()))
            .AppendLine(LeanLocalization.GetTranslationText("max_combo").Replace("{0}", data.combo.ToString()))
            .AppendLine("-----------------------------------")
            .AppendLine(LeanLocalization.GetTranslationText("energy_earned").Replace("{0}", 
                Utilities.GetIcon("energy") + (Singleton<Core>.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMinigameReward) ? (solvedObjectiveAmount / 2) + " x2" : solvedObjectiveAmount.ToString())));

        summaryText.SetText(summaryStringBuilder);

        dropItemList = new List<RegularData>();

        dropItemList.AddRange(Utilities.ParseRegular(solvedObjectiveAmount + " Energy", ParseRegularFormat.NormalWithAmount));

        StartCoroutine("AnimationCor");
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");

        switch (btnName)
        {
            case "map":
                Singleton<Core>.Instance.LoadScene(SceneID.LevelSelectScene, AddItemAfterLoad, dropItemList);
                break;

            case "play again":
                // The reward is granted only if a ticket was actually spent; with no ticket the
                // ticket manager tells the player.
                if (Singleton<Core>.Instance.ticketManager.TrySubtract(1))
                {
                    Utilities.AddRegular(dropItemList, false);
                    StartCoroutine("PlayAgainCor");
                }
                break;
        }
    }

    public void AddItemAfterLoad(object items)
    {
        // The items are added a tenth of a second after the load callback runs, not at once.
        DOVirtual.DelayedCall(.1f, delegate () 
        {
            Utilities.AddRegular((List<RegularData>)items, true);
        });
    }

    public IEnumerator PlayAgainCor()
    {
        // Input stays blocked through the one-second wait, so no other button acts before the
        // scene reloads.
        Singleton<Core>.Instance.blockInput = true;

        yield return new WaitForSeconds(1);

        Singleton<Core>.Instance.blockInput = false;

        Singleton<Core>.Instance.LoadScene(SceneID.SolitaireScene);
    }

    public IEnumerator AnimationCor()
    {
        // Waits one frame so the new text is laid out and characterCount counts it.
        yield return null;
        int summaryTextLength = summaryText.textInfo.characterCount;
        while (summaryText.maxVisibleCharacters < summaryTextLength)
        {
            yield return null;
            summaryText.maxVisibleCharacters++;
        }
    }

    private void OnWindowClosed()
    {
        Singleton<Core>.Instance.ticketManager.SetPanelToNull(true);
    }
}
