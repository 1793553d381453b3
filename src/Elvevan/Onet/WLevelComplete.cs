/**
 * Script attached to WLevelComplete.prefab
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Google2u;
using Lean.Localization;
using TMPro;

namespace Elvevan.Onet
{
    /// <summary>
    /// Results window shown when an Onet round ends; it offers a return to the map or a replay that
    /// costs one ticket.
    /// </summary>
    public class WLevelComplete : MonoBehaviour
    {
        private const float MAX_ANIMATE_VALUE_DURATION = 2.0f;

        public GameObject ticketPanel;
        public OnetGameDataController onetGameDataController;
        public TextMeshProUGUI playAgainText;
        public GameObject mapButton;
        public TextMeshProUGUI txtTilesRemoved;
        public TextMeshProUGUI txtChestEarned;

        // Use this for initialization
        void Start()
        {
            // The ticket panel is bound while the window is open and released in OnWindowClosed.
            Core.Instance.ticketManager.SetPanel(ticketPanel, false, true);

            // Show cost of playing again
            playAgainText.SetText(LeanLocalization.GetTranslationText("play_again") + Utilities.GetIcon("ticket") + " -1");
        }

        // Window manager will trigger a call to this method when the window is closed
        private void OnWindowClosed()
        {
            Core.Instance.ticketManager.SetPanelToNull();
        }

        public void btnMapClicked()
        {
            Core.Instance.LoadScene(SceneID.LevelSelectScene);
        }

        public void btnPlayAgainClicked()
        {
            // With no ticket to spend the ticket manager tells the player; otherwise the game is
            // reset only after the window has closed.
            if (Core.Instance.ticketManager.TrySubtract(1))
            {
                WindowController windowBase = GetComponent<WindowController>();
                windowBase.CloseWindow(true, true, () =>
                {
                    onetGameDataController.ResetGame();
                });
            }
        }

    }
}
