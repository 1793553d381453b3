/*
 * Runs the Onet minigame scene around an OnetGameController. On Start it shows the booster counts,
 * builds the board for the saved mode through InitGame, and holds the timer while the tutorial
 * dialogue has not been shown. The mode decides whether the GameTimerController counts down, and
 * amulets can lengthen or slow it. Handlers subscribed in OnEnable keep the timer in step with
 * ready and pause events, charge bombs and update booster labels. The buttons turn into a hint or
 * bomb use, an ad-reward offer or a purchase window. At game end it opens WLevelComplete, which
 * calls ResetGame to play again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Lean.Localization;
using TMPro;
using Elvevan.HM4.Onet;
using Elvevan.UI.LoadingSpinner;
using Elvevan.UI;
using Google2u;

namespace Elvevan.Onet
{
    public class OnetGameDataController : MonoBehaviour
    {
        /// <summary>
        /// These are compared against SaveManager.playerData.miniGameMode. SetGameMode treats any
        /// value but HARD_MODE as casual, while GetBoard treats any value but CASUAL_MODE as hard.
        /// </summary>
        private const int CASUAL_MODE = 0;
        private const int HARD_MODE = 1;

        private int gameMode;
        /// <summary>
        /// True only in hard mode; it gates every StartTimer and StopTimer call in the ready and
        /// pause handlers.
        /// </summary>
        bool useTimer;
        /// <summary>
        /// In hard mode this is set to a third of the 150-second countdown, 50 seconds.
        /// </summary>
        float chronoValue;
        /// <summary>
        /// Shared by the hint, bomb and timer-rescue ad offers, so once it is set no further ad
        /// offer appears until ResetGame clears it.
        /// </summary>
        private bool helperUsed;


        public OnetGameController onetGameController;

        public DialogController dialogInfoDialogController;
        public TextMeshProUGUI txtMagnifier;
        public TextMeshProUGUI txtBomb;
        public GameTimerController gameTimerController;
        public Button butIndicatorBomb;
        public GameObject bombEnabledMessage;
        public ParticleSystem explosionParticleSystem;

        int GameMode
        {
            get
            {
                return gameMode;
            }
        }

        /// <summary>
        /// The labels are filled before InitGame so they are correct as soon as the board starts.
        /// </summary>
        void Start()
        {
            int nbMagnifier = Core.Instance.amuletsManager.GetOwnedCount(AmuletID.Magnifier);
            SetBoosterText(txtMagnifier, nbMagnifier);

            int nbBomb = Core.Instance.amuletsManager.GetOwnedCount(AmuletID.Bomb);
            SetBoosterText(txtBomb, nbBomb);

            InitGame(SaveManager.playerData.miniGameMode);

            // Check if should show Onet tutorial
            Core.Instance.dialogueManager.CheckForAvailableTutorial(false);
            if (!Core.Instance.dialogueManager.IsDialogueShown(DialogueID.Onet_Tutorial))
            {
                // A time scale of 0 freezes the countdown until the tutorial finishes; the
                // "resume_timer" dialogue action restores the hard-mode rate.
                gameTimerController.SetTimeScale(0);
            }
        }

        /// <summary>
        /// A count of zero or less shows "+" instead of a number; a count of 3 shows "3".
        /// </summary>
        private void SetBoosterText(TextMeshProUGUI text, int count)
        {
            if (count <= 0)
            {
                text.GetComponent<TextMeshProUGUI>().SetText("+");
            }
            else
            {
                text.GetComponent<TextMeshProUGUI>().SetText(count.ToString());
            }
        }


        /// <summary>
        /// Every subscription here is removed in OnDisable.
        /// </summary>
        void OnEnable()
        {
            onetGameController.GameReadyEvent += GameReadyEventHandler;
            onetGameController.GamePausedEvent += GamePausedEventHandler;
            onetGameController.CardsBombed += CardsBombedHandler;
            onetGameController.GameEnded += GameEndedHandler;
            onetGameController.CardsMatched += CardsMatchedHandler;
            onetGameController.BombStateChanged += BombStateChangedHandler;
            gameTimerController.TimerEmptyEvent.AddListener(TimerEmptyAction);
            Core.Instance.storageManager.StorageItemCountChanged += OnStorageItemCountChanged;
            if (dialogInfoDialogController != null)
            {
                dialogInfoDialogController.openEvent.AddListener(PauseGame);
                dialogInfoDialogController.closedEvent.AddListener(UnpauseGame);
            }
            Core.Instance.dialogueManager.DialogueActionEvent.AddListener(OnDialogueActionTriggered);

        }

        void OnDisable()
        {
            // While the app is quitting, all unsubscriptions are skipped.
            if (Core.isQuitting) return;
            onetGameController.GameReadyEvent -= GameReadyEventHandler;
            onetGameController.GamePausedEvent -= GamePausedEventHandler;
            onetGameController.CardsBombed -= CardsBombedHandler;
            onetGameController.GameEnded -= GameEndedHandler;
            onetGameController.CardsMatched -= CardsMatchedHandler;
            onetGameController.BombStateChanged -= BombStateChangedHandler;
            gameTimerController.TimerEmptyEvent.RemoveListener(TimerEmptyAction);
            Core.Instance.storageManager.StorageItemCountChanged -= OnStorageItemCountChanged;
            if (dialogInfoDialogController != null)
            {
                dialogInfoDialogController.openEvent.RemoveListener(PauseGame);
                dialogInfoDialogController.closedEvent.RemoveListener(UnpauseGame);
            }
            Core.Instance.dialogueManager.DialogueActionEvent.RemoveListener(OnDialogueActionTriggered);
        }

        void Update()
        {
            // Escape only opens a pause window when input is not blocked and no managed window is
            // open, so it does not stack a pause window over another window.
            if (!Core.Instance.blockInput && Input.GetKeyDown(KeyCode.Escape) && Core.Instance.windowManager.currentActiveWindow == null)
            {
                ButtonPauseClicked();
            }
        }

        public bool isGameReady()
        {
            return onetGameController.IsGameReady;
        }

        /// <summary>
        /// InitGame runs first, then helperUsed is cleared, so each new game offers one ad reward
        /// again.
        /// </summary>
        public void ResetGame()
        {
            InitGame(SaveManager.playerData.miniGameMode);
            helperUsed = false;
        }

        private void PauseGame()
        {
            onetGameController.PauseGame();
        }

        private void UnpauseGame()
        {
            onetGameController.UnpauseGame();
        }

        /// <summary>
        /// A negative time scale makes the GameTimerController subtract time each frame, so -1
        /// drains the bar at one unit per second. A scale of 0 in casual mode freezes it.
        /// </summary>
        private void SetGameMode(int gameMode)
        {
            this.gameMode = gameMode;
            if (gameMode == HARD_MODE)
            {
                useTimer = true;
                float countdown = 150f;
                chronoValue = countdown / 3f;
                gameTimerController.setMaxValue(countdown);
                gameTimerController.SetTimeScale(-1);
            }
            else
            {
                useTimer = false;
                gameTimerController.SetTimeScale(0);
            }
        }

        /// <summary>
        /// Order matters: the mode sets the base maximum before the amulet bonus is added, and the
        /// bar is filled to the new maximum. Example: hard mode with Chronograph gives 150 + 60 =
        /// 210. Hourglass then halves the scale from -1 to -0.5, so the 210-second bar lasts 420
        /// seconds.
        /// </summary>
        private void InitGame(int gameMode)
        {
            SetGameMode(gameMode);
            // The bomb indicator is shown or hidden to match the controller's current bomb state.
            butIndicatorBomb.gameObject.SetActive(onetGameController.IsBombEnabling());
            float additionalTime = 0;
            if (Core.Instance.amuletsManager.IsAmuletActive(AmuletID.Chronograph))
            {
                additionalTime = 60f;
            }
            gameTimerController.setMaxValue(gameTimerController.getMaxValue() + additionalTime);
            gameTimerController.setValue(gameTimerController.getMaxValue());
            // Slow down time if the Hourglass amulet is active
            if (Core.Instance.amuletsManager.IsAmuletActive(AmuletID.Hourglass))
            {
                gameTimerController.SetTimeScale(gameTimerController.timeScale * 0.5f);
            }
            // GetBoard advances and saves the stored level on every call, so each InitGame moves
            // to the next board.
            onetGameController.StartGame(GetBoard());
        }

        /// <summary>
        /// Casual boards cycle through level_1 to level_10. A stored value outside 0–9 resets to 0
        /// before the increment. Example: stored 9 gives "level_10", and the next call finds 10,
        /// resets it to 0 and returns "level_1".
        /// </summary>
        public string GetBoard()
        {
            if (gameMode == CASUAL_MODE)
            {
                int level = SaveManager.playerData.onetLastCasual;
                if (level < 0 || level >= 10)
                {
                    level = 0;
                }
                level++;
                SaveManager.playerData.onetLastCasual = level;
                // Progress is saved locally right away, here and for hard boards below.
                SaveManager.SaveGame(true, false, false);
                return "level_" + level;
            }
            else
            {
                // Hard boards cycle through level_11 to level_25. A stored value outside 10–24
                // resets to 10, so stored 24 gives "level_25" and the next call returns
                // "level_11".
                int level = SaveManager.playerData.onetLastHard;
                if (level < 10 || level >= 25)
                {
                    level = 10;
                }
                level++;
                SaveManager.playerData.onetLastHard = level;
                SaveManager.SaveGame(true, false, false);
                return "level_" + level;
            }
        }

        /// <summary>
        /// If a hint is already showing, it is shown again at no cost. Otherwise one owned
        /// magnifier is spent. With none owned, an ad reward of 5 magnifiers is offered if no
        /// helper was used and an ad is ready; otherwise the purchase window opens.
        /// </summary>
        public void ButtonHintClicked()
        {
            if (!onetGameController.IsGameReady) return;

            if (onetGameController.IsHintShowing())
            {
                onetGameController.ShowHint();
            }
            else
            {
                int nbMagnifier = Core.Instance.amuletsManager.GetOwnedCount(AmuletID.Magnifier);
                if (nbMagnifier > 0)
                {
                    onetGameController.ShowHint();
                    Core.Instance.amuletsManager.UseInGame(AmuletID.Magnifier, 1, true, txtMagnifier.transform.position);
                }
                else
                {
                    if (!helperUsed &&
                        WrapperClass.IsAdReady(AdsID.Helper))
                    {
                        // The amount becomes {0} and the booster's display name becomes {1} in the
                        // localized "amulet_helper" text.
                        int rewardAmount = 5;
                        Core.Instance.windowManager.ShowWindow(
                            "AllScene/WHelper",
                            new WHelperData
                            {
                                spriteName = "magnifier",
                                description = Lean.Localization.LeanLocalization.GetTranslationText("amulet_helper")
                                .Replace("{0}", rewardAmount.ToString())
                                .Replace("{1}", Google2u.BoosterData.Instance.GetRow(AmuletID.Magnifier.ToString())._Name),
                                acceptedAction = () =>
                                {
                                    // helperUsed is set only on acceptance, so declining leads to
                                    // the purchase window and leaves the offer available next
                                    // time.
                                    helperUsed = true;
                                    Core.Instance.storageManager.AddItem(AmuletID.Magnifier, rewardAmount, true);
                                },
                                declinedAction = () =>
                                {
                                    AskToPurchaseMagnifier();
                                    return;
                                }
                            });
                        return;
                    }
                    AskToPurchaseMagnifier();
                }
            }
        }

        /// <summary>
        /// The timer starts only in hard mode and only if the game is not paused when it becomes
        /// ready.
        /// </summary>
        private void GameReadyEventHandler(bool state)
        {
            if (state && useTimer && !onetGameController.IsPaused)
            {
                gameTimerController.StartTimer();
            }
        }

        private void GamePausedEventHandler(bool state)
        {
            Debug.Log("OnetGame paused : " + state);
            if (state)
            {
                if (useTimer)
                {
                    gameTimerController.StopTimer();
                }

            }
            else
            {
                // On unpause the timer resumes only if the board is ready, so unpausing before
                // setup finishes does not start the countdown early.
                if (useTimer && onetGameController.IsGameReady)
                {
                    gameTimerController.StartTimer();
                }
            }
        }

        public void AskToPurchaseMagnifier()
        {
            Core.Instance.windowManager.ShowWindow("AllScene/WBuyAmulet", AmuletID.Magnifier);
        }

        /// <summary>
        /// Arming the bomb spends nothing; one bomb is charged in CardsBombedHandler when it is
        /// actually used. Pressing the button while armed disarms it at no cost. With no bombs
        /// owned, it makes the same ad-or-purchase choice as the hint button, with a reward of 3.
        /// </summary>
        public void ButtonBombClicked()
        {
            if (!onetGameController.IsGameReady) return;

            bool toggle = !onetGameController.IsBombEnabling();
            if (toggle)
            {
                int nbBomb = Core.Instance.amuletsManager.GetOwnedCount(AmuletID.Bomb);
                if (nbBomb > 0)
                {
                    onetGameController.SetBombEnabled(true);
                }
                else
                {
                    if (!helperUsed &&
                            WrapperClass.IsAdReady(AdsID.Helper))
                    {
                        int rewardAmount = 3;
                        Core.Instance.windowManager.ShowWindow(
                            "AllScene/WHelper",
                            new WHelperData
                            {
                                spriteName = "bomb",
                                description = Lean.Localization.LeanLocalization.GetTranslationText("amulet_helper")
                                .Replace("{0}", rewardAmount.ToString())
                                .Replace("{1}", Google2u.BoosterData.Instance.GetRow(AmuletID.Bomb.ToString())._Name),
                                acceptedAction = () =>
                                {
                                    helperUsed = true;
                                    Core.Instance.storageManager.AddItem(AmuletID.Bomb, rewardAmount, true);
                                },
                                declinedAction = () =>
                                {
                                    AskToPurchaseBomb();
                                    return;
                                }
                            });
                        return;
                    }
                    AskToPurchaseBomb();
                }
            }
            else
            {
                onetGameController.SetBombEnabled(false);
            }
        }

        public void AskToPurchaseBomb()
        {
            Core.Instance.windowManager.ShowWindow("AllScene/WBuyAmulet", AmuletID.Bomb);
        }

        private void CardsMatchedHandler(int originId, int targetId, int content, Direction[] directions)
        {
        }

        /// <summary>
        /// One bomb is charged per bombing event, however many ids were removed. Bomb mode is then
        /// turned off, so every use needs re-arming.
        /// </summary>
        private void CardsBombedHandler(List<int> ids, int content)
        {
            Core.Instance.amuletsManager.UseInGame(AmuletID.Bomb, 1, true, txtBomb.transform.position);
            onetGameController.SetBombEnabled(false);
        }

        /// <summary>
        /// The indicator's visibility follows the bomb state. Enabling shows the notification, and
        /// disabling returns the indicator's animator to its "Idle" state.
        /// </summary>
        private void BombStateChangedHandler(bool state)
        {
            butIndicatorBomb.gameObject.SetActive(state);
            if (state)
            {
                bombEnabledMessage.GetComponent<Elvevan.HM4.Onet.NotificationController>().Show();
            }
            else
            {
                butIndicatorBomb.gameObject.GetComponent<Animator>().Play("Idle");
            }
        }

        public void AskToPurchaseChrono()
        {
            Core.Instance.windowManager.ShowWindow("AllScene/WBuyAmulet", AmuletID.Chronograph);
        }

        public void GoToMap()
        {
            // The ticket panel is cleared before leaving the scene.
            Core.Instance.ticketManager.SetPanelToNull();
            Core.Instance.LoadScene(SceneID.LevelSelectScene);
        }

        public void ButtonPauseClicked()
        {
            // A new pause window is instantiated from Resources on every call.
            GameObject goPause = Instantiate((GameObject)Resources.Load("Windows/AllScene/WPauseGame"));
            goPause.GetComponent<WindowController>().ShowWindow();
        }

        public void ButtonInfoClicked()
        {
            dialogInfoDialogController.Show();
        }

        /// <summary>
        /// The first time the timer empties with an ad ready, helperUsed is set at once. Accepting
        /// refills half the maximum, for example 75 of 150. Declining calls this method again,
        /// which now finds helperUsed set and ends the game with -1.
        /// </summary>
        private void TimerEmptyAction()
        {
            if (!helperUsed && WrapperClass.IsAdReady(AdsID.Helper))
            {
                helperUsed = true;
                Core.Instance.windowManager.ShowWindow(
                    "AllScene/WHelper",
                    new WHelperData
                    {
                        spriteName = "chronograph",
                        description = LeanLocalization.GetTranslationText("ho_rescue_info"),
                        acceptedAction = () =>
                        {
                            gameTimerController.setValue(gameTimerController.getMaxValue() / 2);
                        },
                        declinedAction = () =>
                        {
                            TimerEmptyAction();
                            return;
                        }
                    });
                return;
            }
            onetGameController.EndGame(-1);
        }

        /// <summary>
        /// A chestType of 1000 or more carries the chest id as chestType - 1000, so 1002 gives
        /// ChestID 2. Values below 1000 give no chest.
        /// </summary>
        private void GameEndedHandler(int chestType)
        {
            ChestData chestData = null;
            if (chestType >= 1000)
            {
                chestData = new ChestData();
                chestData.id = (ChestID)(chestType - 1000);
                explosionParticleSystem.Play();
            }

            gameTimerController.StopTimer();
            if (gameMode == HARD_MODE)
            {
                // In hard mode the timer amulets' effects end along with the game.
                Core.Instance.amuletsManager.EndAmuletEffect(AmuletID.Chronograph);
                Core.Instance.amuletsManager.EndAmuletEffect(AmuletID.Hourglass);
            }

            // The level-complete window opens after a one-second delay; the true argument makes
            // DOTween ignore Unity's time scale for that delay.
            DOVirtual.DelayedCall(1, () =>
            {
                int multiplier = 1;
                if (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMinigameReward))
                {
                    // With DoubleMinigameReward active, a won chest is added twice, which also
                    // counts twice toward TreasureHunt.
                    multiplier *= 2;
                }
                GameObject goLevelComplete = Instantiate(Resources.Load<GameObject>("Onet/WLevelComplete"));
                WindowController goLevelCompleteWindow = goLevelComplete.GetComponent<WindowController>();
                goLevelCompleteWindow.ShowWindow();

                WLevelComplete levelCompleteScript = goLevelComplete.GetComponent<WLevelComplete>();
                // Passes this controller in so the window's Play Again button can call ResetGame.
                levelCompleteScript.onetGameDataController = this;
                string textTilesremoved = LeanLocalization.GetTranslationText("tiles_removed");
                textTilesremoved = textTilesremoved.Replace("{0}", onetGameController.TotalCardsDestroyedCount.ToString());
                textTilesremoved = textTilesremoved.Replace("{1}", onetGameController.TotalPlayingCards.ToString());
                levelCompleteScript.txtTilesRemoved.text = textTilesremoved;

                // Gained chest
                string textChestEarned = LeanLocalization.GetTranslationText("chest_earned");
                int chestAmount = 0;
                string chestDefName = string.Empty;
                string chestIcon = string.Empty;
                if (chestData != null)
                {
                    chestAmount = multiplier;
                    chestDefName = chestData.id.ToString().ToLower();
                    chestIcon = Utilities.GetIcon(chestDefName + "_chest");

                    // Add chest
                    Core.Instance.chestManager.Add(chestData, chestAmount, true);

                    Core.Instance.achievementsManager.IncreaseCounter(AchievementID.TreasureHunt, chestAmount);
                }
                // With no chest, the text shows an empty icon followed by 0.
                textChestEarned = textChestEarned.Replace("{0}", chestIcon + " " + chestAmount.ToString());
                levelCompleteScript.txtChestEarned.text = textChestEarned;

            }, true);
        }

        /// <summary>
        /// The item name has its spaces and apostrophes removed and is parsed as an AmuletID. Only
        /// Magnifier and Bomb refresh a label, and the count is read again from amuletsManager
        /// instead of taken from the event.
        /// </summary>
        private void OnStorageItemCountChanged(object sender, StorageItemType type, string name, int count, int result)
        {
            // Only Hint and Booster storage changes can change the booster counts, so other types are
            // ignored.
            if (type == StorageItemType.Hint || type == StorageItemType.Booster)
            {
                AmuletID id = Utilities.ParseEnum<AmuletID>(Utilities.RemoveSpacesAndAposthropes(name));
                if (id == AmuletID.Magnifier)
                {
                    int nbMagnifier = Core.Instance.amuletsManager.GetOwnedCount(AmuletID.Magnifier);
                    SetBoosterText(txtMagnifier, nbMagnifier);
                }
                else if (id == AmuletID.Bomb)
                {
                    int nbBomb = Core.Instance.amuletsManager.GetOwnedCount(AmuletID.Bomb);
                    SetBoosterText(txtBomb, nbBomb);
                }
            }
        }

        /// <summary>
        /// Tutorial dialogue actions. "show_hint" reveals the hint, while "click_card_1" and
        /// "click_card_2" unblock the origin or target card of possibleMove and point an arrow 0.15
        /// units above it.
        /// </summary>
        private void OnDialogueActionTriggered(string action)
        {
            if (action == "show_hint")
            {
                onetGameController.ShowHint();
            }
            else if (action == "click_card_1")
            {
                GameObject card = onetGameController.GetCard(onetGameController.possibleMove.originId);
                Core.Instance.SetUnblockableObject(card);
                Core.Instance.dialogueManager.ShowArrow((Vector2)card.transform.position + new Vector2(0f, 0.15f), DialogueManager.DialogueArrow.RIGHT, 0.5f);
            }
            else if (action == "click_card_2")
            {
                GameObject card = onetGameController.GetCard(onetGameController.possibleMove.targetId);
                Core.Instance.SetUnblockableObject(card);
                Core.Instance.dialogueManager.ShowArrow((Vector2)card.transform.position + new Vector2(0f, 0.15f), DialogueManager.DialogueArrow.LEFT, 0.5f);
            }
            else if (action == "resume_timer" && gameMode == HARD_MODE)
            {
                // The rate matches InitGame: -0.5 with Hourglass active, otherwise -1. The action
                // only applies in hard mode.
                if (Core.Instance.amuletsManager.IsAmuletActive(AmuletID.Hourglass))
                {
                    gameTimerController.SetTimeScale(-0.5f);
                }
                else
                {
                    gameTimerController.SetTimeScale(-1);
                }
            }

        }
    }
}
