/*
 * Shows and pays out the end of a match-3 round in one of three modes. InitWithData resets the
 * time scale, writes the material counts as collected, then applies booster multipliers to the
 * passed data and grants the result. In Material mode, materials go to storage, the message bus
 * and an achievement; in Normal mode, coins go to the coins manager; Flower mode only rearranges
 * the layout. UpdateSummaryText builds the text from the stored data. The buttons return to the
 * map or spend a ticket to replay.
 */
using System;
using System.Collections.Generic;
using Match3;
using UnityEngine;
using System.Collections;
using System.Text;
using DG.Tweening;
using Lean.Localization;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Windows.M3
{
    public class WLevelComplete : MonoBehaviour
    {
        public GameObject ticketPanel;
        public TextMeshProUGUI summaryText;
        public Image[] materialCollectedImages;
        public TextMeshProUGUI[] materialCollectedTexts;
        public TextMeshProUGUI playAgainText;
        public GameObject playAgainButton, mapButton;

        /// <summary>
        /// Set by InitWithData and read by UpdateSummaryText, so it must be set before the summary
        /// is built.
        /// </summary>
        private M3LevelCompleteData data;

        private void Start()
        {
            Core.Instance.ticketManager.SetPanel(ticketPanel, true, true);
        }

        private void InitWithData(M3LevelCompleteData data)
        {
            Time.timeScale = 1f;

            int multiplier = 1;

            if (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMinigameReward))
            {
                multiplier *= 2;
            }

            this.data = data;
            // These labels are written before the multipliers below, so they show the collected
            // counts, with " x2" added only for DoubleMinigameReward.
            materialCollectedTexts[0].SetText(data.mat1 + (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMinigameReward) ? 
                " x2" : string.Empty));
            materialCollectedTexts[1].SetText(data.mat2 + (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMinigameReward) ? 
                " x2" : string.Empty));
            materialCollectedTexts[2].SetText(data.mat3 + (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMinigameReward) ? 
                " x2" : string.Empty));
            
            // Labels 3 and 4 are filled only in Material mode; the other modes leave them as they
            // are.
            if (data.mode == Match3Mode.Material)
            {
                materialCollectedTexts[3].SetText(data.mat4 + (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMinigameReward) ? 
                    " x2" : string.Empty));
                materialCollectedTexts[4].SetText(data.mat5 + (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMinigameReward) ? 
                    " x2" : string.Empty));
            }

            if (data.mode == Match3Mode.Material)
            {
                // The two boosters stack: with both DoubleMaterials and DoubleMinigameReward
                // active, 10 lumber becomes 40 in storage while its label reads "10 x2".
                int materialMultiplier = 1;
                if (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMaterials))
                {
                    materialMultiplier = 2;
                }

                materialMultiplier *= multiplier;

                data.mat1 *= materialMultiplier;
                data.mat2 *= materialMultiplier;
                data.mat3 *= materialMultiplier;
                data.mat4 *= materialMultiplier;
                data.mat5 *= materialMultiplier;
            }
            else if(data.mode == Match3Mode.Normal)
            {
                // Money doubles at most once, whether one or both of DoubleMinigameReward and
                // DoubleMoney are active.
                data.moneyEarned *= (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMinigameReward) ||
                                     Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMoney)) ? 2 : 1;

                // Coin sacks double only with DoubleMinigameReward, which matches the " x2" in
                // their summary line.
                data.coinSacksCollected *= multiplier;
            }
            
            // The summary reads this.data, copied before the multiplication, so it shows the counts
            // as played with " x2" appended.
            UpdateSummaryText();

            if (data.mode == Match3Mode.Material)
            {
                materialCollectedImages[0].sprite = Core.Instance.iconsAtlas["lumber"];
                materialCollectedImages[1].sprite = Core.Instance.iconsAtlas["nails"];
                materialCollectedImages[2].sprite = Core.Instance.iconsAtlas["brick"];
                materialCollectedImages[3].sprite = Core.Instance.iconsAtlas["iron"];
                materialCollectedImages[4].sprite = Core.Instance.iconsAtlas["paint"];
                // Storage, the GATHER_MATERIAL message and the achievement all receive the
                // multiplied counts.
                Core.Instance.storageManager.AddItem(MaterialType.Lumber, data.mat1);
                Core.Instance.storageManager.AddItem(MaterialType.Nails, data.mat2);
                Core.Instance.storageManager.AddItem(MaterialType.Brick, data.mat3);
                Core.Instance.storageManager.AddItem(MaterialType.Iron, data.mat4);
                Core.Instance.storageManager.AddItem(MaterialType.Paint, data.mat5);
                Core.Instance.messageBus.Send("GATHER_MATERIAL", data.mat1, data.mat2, data.mat3, data.mat4, data.mat5);

                // For example, counts of 10, 5, 0, 2 and 3 after multiplying add 20 to the
                // achievement counter.
                Core.Instance.achievementsManager.IncreaseCounter(AchievementID.MaterialGirl, 
                    data.mat1 + data.mat2 + data.mat3 + data.mat4 + data.mat5);
            }
            else if (data.mode == Match3Mode.Flower)
            {
                // Destroy ticket panel
                Destroy(ticketPanel);
                // The manager's panel reference is cleared right after the destroy, because the
                // panel passed in Start no longer exists.
                Core.Instance.ticketManager.SetPanelToNull();

                // Change button
                playAgainButton.SetActive(false);
                // With play again hidden, the map button moves to world x 0 and keeps its y.
                mapButton.transform.position = new Vector3(0f, mapButton.transform.position.y, 0f);

                // Move summary text
                summaryText.rectTransform.anchoredPosition = new Vector2(0f, -120f);

                // Flower mode takes its three icons from the match-3 level's ingredient objects
                // and hides the last two slots.
                materialCollectedImages[0].sprite = 
                    LevelManager.THIS.ingrs[0].GetComponent<Image>().sprite;
                materialCollectedImages[1].sprite =
                    LevelManager.THIS.ingrs[1].GetComponent<Image>().sprite;
                materialCollectedImages[2].sprite =
                    LevelManager.THIS.ingrs[2].GetComponent<Image>().sprite;
                materialCollectedImages[3].gameObject.SetActive(false);
                materialCollectedImages[4].gameObject.SetActive(false);

                // These positions are world coordinates, unlike the anchored position used for the
                // summary text.
                materialCollectedImages[0].transform.position = new Vector2(materialCollectedImages[0].transform.position.x, -0.5f);
                materialCollectedImages[1].transform.position = new Vector2(materialCollectedImages[1].transform.position.x, -0.5f);
                materialCollectedImages[2].transform.position = new Vector2(materialCollectedImages[2].transform.position.x, -0.5f);
            }
            else if (data.mode == Match3Mode.Normal)
            {
                // Normal mode moves the summary to the world origin and hides the whole group that
                // holds the first material icon.
                summaryText.transform.position = Vector3.zero;
                materialCollectedImages[0].transform.parent.gameObject.SetActive(false);
            }
            
            // Scale all icons  
            for (int i = 0; i < 5; i++)
            {
                // All five images are resized, hidden ones included, so materialCollectedImages
                // needs at least five entries in every mode.
                materialCollectedImages[i].SetNativeSize();
            }

            // The label shows the one-ticket cost that TrySubtract(1, ...) charges in
            // OnButtonClick.
            playAgainText.SetText(LeanLocalization.GetTranslationText("play_again") + " -1" + Utilities.GetIcon("ticket"));

            // Coin mode
            if (data.mode == Match3Mode.Normal)
            {
                // Coins are added here, at init, using the doubled amount; the message carries the
                // multiplied sack count.
                Core.Instance.coinsManager.Add(data.moneyEarned);
                
                Core.Instance.messageBus.Send("MATCH3_TOTAL_COIN_DROPPED_ON_GAME_COMPLETE", data.coinSacksCollected);
            }
        }

        public void OnButtonClick(string btnName)
        {
            SoundManager.PlaySFX("button_click");
            
            switch (btnName)
            {
                case "map":
                    Core.Instance.LoadScene(SceneID.LevelSelectScene);
                    break;
                case "play again":
                    // If the ticket cannot be taken, nothing further happens here; in Flower mode
                    // this button is already hidden by InitWithData.
                    if (Core.Instance.ticketManager.TrySubtract(1, true))
                    {
                        StartCoroutine("PlayAgainCor");    
                    }
                    break;
            }
        }

        /// <summary>
        /// Starts with the items-matched line, then adds the materials line, the coin sack and
        /// money lines, or the flowers line, depending on mode.
        /// </summary>
        public void UpdateSummaryText(bool bonusCoins = false)
        {
            StringBuilder sb = new StringBuilder(50);
            sb.AppendLine(LeanLocalization.GetTranslationText("items_matched")
                .Replace("{0}", data.itemsMatched.ToString()));

            if (data.mode == Match3Mode.Material)
            {
                sb.Append(LeanLocalization.GetTranslationText("materials_collected")).Append(" ")
                    .AppendLine(data.materialsCollected.ToString());
            }
            else if(data.mode == Match3Mode.Normal)
            {
                // The " x2" markers follow the same booster checks that InitWithData uses for the
                // coin sack and money multipliers.
                sb.AppendLine(LeanLocalization.GetTranslationText("items_dropped")
                    .Replace("{0}", data.coinSacksCollected.ToString() +
                                    (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMinigameReward) ? " x2" : 
                                     string.Empty)))
                    .AppendLine(LeanLocalization.GetTranslationText("money_earned")
                        .Replace("{0}", Utilities.GetIcon("money") + Utilities.AddCommas(data.moneyEarned) + 
                        (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMoney) || 
                         Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMinigameReward) 
                            ? " x2" : string.Empty)));
            }
            else if(data.mode == Match3Mode.Flower)
            {
                sb.AppendLine(LeanLocalization.GetTranslationText("flowers_collected")
                    .Replace("{0}", data.flowersCollected.ToString()));
            }

            summaryText.SetText(sb);
        }

        public IEnumerator PlayAgainCor()
        {
            Core.Instance.blockInput = true;
            // WaitForSeconds uses scaled time, which InitWithData reset to 1, so input stays
            // blocked for one second before Match3Scene loads.
            yield return new WaitForSeconds(1f);
            Core.Instance.blockInput = false;
            Core.Instance.LoadScene(SceneID.Match3Scene);            
        }

        private void OnWindowClosed()
        {
            // Clears the ticket panel registered in Start; in Flower mode it was already cleared
            // during InitWithData.
            Core.Instance.ticketManager.SetPanelToNull();
        }
    }
}
