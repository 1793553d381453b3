/*
 * Shows the end-of-game summary window. The data controller assigns four properties; each stores
 * its value and counts its label up from whatever number the label shows now. Start links the
 * ticket panel and writes the play-again label, and the play-again button spends one ticket before
 * resetting the game through the data controller.
 */
using System.Collections;
using System.Collections.Generic;
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Elvevan.Match3hexa
{
    public class WLevelComplete : MonoBehaviour
    {
        /// <summary>
        /// Counting takes 0.1 seconds per unit, capped here. Example: 0 to 15 takes 1.5 seconds,
        /// while 0 to 50 would take 5 and is cut to 2.
        /// </summary>
        const float MAX_ANIMATE_VALUE_DURATION = 2;

        public GameObject ticketPanel;

        public Match3HexagonalGameDataController match3HexagonalGameDataController;

        public TextMeshProUGUI playAgainText;

        /// <summary>
        /// These hold the values as given, including any doubling, and the getters return them
        /// unchanged.
        /// </summary>
        int honeyCollected;
        int longestMatch;
        int matchedCount;
        float moneyEarned;

        Coroutine corHoneyCollected;
        Coroutine corLongestMatch;
        Coroutine corMatchedCount;
        Coroutine corMoneyEarned;

        public TextMeshProUGUI txtHoneyCollected; 
        public TextMeshProUGUI txtLongestMatch;
        public TextMeshProUGUI txtMatchedCount;
        public TextMeshProUGUI txtMoneyEarned;

        public GameObject txtHoneyDoubled;
        public GameObject txtMoneyDoubled;

        void Start()
        {
            Core.Instance.ticketManager.SetPanel(this.ticketPanel);
            this.playAgainText.SetText(LeanLocalization.GetTranslationText("play_again") + " -1" + Utilities.GetIcon("ticket"));
        }

        void OnWindowClosed()
        {
            Core.Instance.ticketManager.SetPanelToNull();
        }

        public int HoneyCollected
        {
            set
            {
                this.honeyCollected = value;

                if (this.corHoneyCollected != null)
                {
                    this.StopCoroutine(this.corHoneyCollected);
                }

                if (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMinigameReward))
                {
                    this.txtHoneyDoubled.SetActive(true);
                    
                    // Halves the doubled value so the label counts up to the base amount while the
                    // doubled marker is shown. For example, 20 honey sent doubled shows 10 with
                    // the marker.
                    this.corHoneyCollected = this.StartCoroutine(this.AnimateText(value / 2 , txtHoneyCollected)); 
                }
                else
                {
                    this.corHoneyCollected = this.StartCoroutine(this.AnimateText(value, txtHoneyCollected));
                }
            }

            get
            {
                return this.honeyCollected;
            }
        }

        public int LongestMatch
        {
            set
            {
                this.longestMatch = value;

                if (this.corLongestMatch != null)
                {
                    this.StopCoroutine(this.corLongestMatch);
                }

                this.corLongestMatch = this.StartCoroutine(this.AnimateText(value, txtLongestMatch));
            }

            get
            {
                return this.longestMatch;
            }
        }

        public int MatchedCount
        {
            set
            {
                this.matchedCount = value;

                if (this.corMatchedCount != null)
                {
                    this.StopCoroutine(this.corMatchedCount);
                }

                this.corMatchedCount = this.StartCoroutine(this.AnimateText(value, txtMatchedCount));
            }

            get
            {
                return this.matchedCount;
            }
        }

        public float MoneyEarned
        {
            set
            {   
                this.moneyEarned = value;

                if (this.corMoneyEarned != null)
                {
                    this.StopCoroutine(this.corMoneyEarned);
                }

                if (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMinigameReward))
                {
                    this.txtMoneyDoubled.SetActive(true);
                    
                    // Same halving as for honey, with float division: 40.0 money shows 20.
                    this.corMoneyEarned = this.StartCoroutine(this.AnimateText(value / 2, txtMoneyEarned));
                }
                else
                {
                    this.corMoneyEarned = this.StartCoroutine(this.AnimateText(value, txtMoneyEarned));
                }
            }

            get
            {
                return this.moneyEarned;
            }
        }

        /// <summary>
        /// Parses the label's current text as a plain integer and lerps to newValue over the capped
        /// duration. When the two are equal, the duration is 0 and the loop never runs, so the
        /// label is left unchanged. Lerp clamps t, so the last frame shows exactly newValue.
        /// </summary>
        public IEnumerator AnimateText(int newValue, TextMeshProUGUI theText)
        {
            int displayingValue = int.Parse(theText.text);
            float duration = Mathf.Abs(newValue - displayingValue) * 0.1f;

            if (duration > MAX_ANIMATE_VALUE_DURATION)
            {
                duration = MAX_ANIMATE_VALUE_DURATION;
            }

            var startTime = Time.time;
            var t = 0f;

            while (t < 1 && duration > 0)
            {
                t = (Time.time - startTime) / duration;
                var value = Mathf.Lerp(displayingValue, newValue, t);
                // The cast truncates, so 7.9 is shown as 7 during the count.
                theText.text = ((int)value).ToString();

                yield return null;
            }
        }

        public IEnumerator AnimateText(float newValue, TextMeshProUGUI theText)
        {
            // The label holds a plain number at first and the icon-prefixed one after an animation,
            // so the icon is taken off before parsing.
            float displayingValue = float.Parse(theText.text.Replace(Utilities.GetIcon("money"), string.Empty));
            // With 20 money, starting from 0, this is 2 seconds, right at the cap.
            float duration = Mathf.Abs(newValue - displayingValue) * 0.1f;

            if (duration > MAX_ANIMATE_VALUE_DURATION)
            {
                duration = MAX_ANIMATE_VALUE_DURATION;
            }

            var startTime = Time.time;
            var t = 0f;

            while (t < 1 && duration > 0)
            {
                t = (Time.time - startTime) / duration;
                var value = Mathf.Lerp(displayingValue, newValue, t);
                // Writes the money icon, a space and the number in "N" format, which has two
                // decimals and group separators.
                theText.text = Utilities.GetIcon("money") + " " + value.ToString("N");

                yield return null;
            }
        }

        public void btnMapClicked()
        {
            // Leaves the mini game for the level select scene.
            Core.Instance.LoadScene(SceneID.LevelSelectScene);
        }

        public void btnPlayAgainClicked()
        {
            // A tap before the board is ready is ignored and spends no ticket.
            if (!this.match3HexagonalGameDataController.isGameReady())
            {
                return;
            }

            // Spends one ticket, matching the "-1" on the button. Only on success is the window
            // closed, and ResetGame runs in the close callback, after the window has gone.
            if (Core.Instance.ticketManager.TrySubtract(1d, true))
            {
                var window = this.GetComponent<WindowController>();
                window.CloseWindow(true, true, () =>
                {
                    this.match3HexagonalGameDataController.ResetGame();
                });
            }
        }
    }
}
