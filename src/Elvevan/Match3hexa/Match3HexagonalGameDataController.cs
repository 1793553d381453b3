/*
 * Runs the score, timer and helper-item side of a hexagonal match-3 mini game, next to a
 * Match3HexagonalController on the same object, mostly by reacting to that controller's events.
 * OnEnable subscribes to board events, the timer's empty event, storage count changes and dialogue
 * actions, and OnDisable removes them. Start builds a 10 by 8 board and resets the counters; each
 * executed match then adds honey, money and sometimes time. A game ends when casual mode reaches
 * the honey target or when hard mode's timer empties; results are then saved and a summary window
 * is shown. Bomb and shuffle buttons spend owned amulets, or offer one rewarded-ad helper per
 * game, or open a purchase window.
 */
using Google2u;
using Lean.Localization;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Elvevan.Match3hexa
{
    /// <summary>
    /// The game mode is read once in Awake from the saved player data as an integer cast to
    /// GameMode, so stored values 0 and 1 mean Casual and Hard.
    /// </summary>
    [RequireComponent(typeof(Match3HexagonalController))]
    public class Match3HexagonalGameDataController : MonoBehaviour
    {
        /// <summary>
        /// Fetched in OnEnable rather than Start, because OnEnable runs first and must subscribe to
        /// this controller's events before the board is generated.
        /// </summary>
        Match3HexagonalController match3HexagonalController;

        enum GameMode
        {
            Casual,
            Hard
        }

        /// <summary>
        /// Casual ends at casualModeHoneyCountTarget and never starts the timer. Hard starts the
        /// timer on GameReady and ends when it empties.
        /// </summary>
        GameMode gameMode;

        public Elvevan.UI.GameTimerController gameTimerController;
        /// <summary>
        /// The timer's maximum, captured once in Start before any bonus is added. PrepareForNewGame
        /// resets the maximum to it, so the Chronograph bonus does not stack across replays: with a
        /// default of 90, every game starts at 150, not 150, then 210.
        /// </summary>
        float defaultTimerDuration;

        public const int casualModeHoneyCountTarget = 25;

        /// <summary>
        /// Counts honey from matched tiles of color 0. The end condition and the rewards use this
        /// count.
        /// </summary>
        int honeyCollected;
        /// <summary>
        /// Counts honeyReceivedEvent calls, and only this count drives the on-screen honey label.
        /// </summary>
        int honeyDisplayed;

        int longestMatch = 0;
        int matchedCount = 0;
        float moneyEarned = 0;

        /// <summary>
        /// The running count-up of the coin label. It is stopped and restarted on each match.
        /// </summary>
        Coroutine moneyEarnedCoroutine;

        public TextMeshProUGUI coinText;

        /// <summary>
        /// Allows one rewarded-ad helper per game, shared by the timer rescue, the bomb and the
        /// shuffle orb. Only ResetGame clears it.
        /// </summary>
        bool helperUsed = false;

        private void Awake()
        {
            // Initialised in Awake so that Core's managers exist before OnEnable, which runs next,
            // subscribes to the storage and dialogue managers.
            Core.Instance.Init();
            this.gameMode = (GameMode)SaveManager.playerData.miniGameMode;
        }
        private void Start()
        {
            // Read before PrepareForNewGame adds any Chronograph bonus to the maximum, so the
            // stored default stays bonus-free.
            this.defaultTimerDuration = this.gameTimerController.getMaxValue();

            this.match3HexagonalController.GenerateBoard(10, 8);

            this.PrepareForNewGame();

            Core.Instance.dialogueManager.CheckForAvailableTutorial();

            // Freezes the timer while the tutorial dialogue has not been shown. The "resume_timer"
            // dialogue action sets the hard-mode rate again.
            if (!Core.Instance.dialogueManager.IsDialogueShown(DialogueID.Match3Hex_Tutorial))
            {
                this.gameTimerController.SetTimeScale(0);
            }
        }

        private void OnEnable()
        {
            this.match3HexagonalController = transform.gameObject.GetComponent<Match3HexagonalController>();

            if (this.match3HexagonalController != null)
            {
                this.match3HexagonalController.tilesExecutedEvent.AddListener(TilesExecuted);
                this.match3HexagonalController.honeyReceivedEvent.AddListener(HoneyReceived);
                this.match3HexagonalController.bomSetEnabledEvent.AddListener(BombSetEnabled);
                this.match3HexagonalController.bombUsedEvent.AddListener(BombUsed);
                this.match3HexagonalController.gameReadyEvent.AddListener(GameReady);

                if (this.gameTimerController != null)
                {
                    this.gameTimerController.TimerEmptyEvent.AddListener(TimerEmptied);
                }
            }
            else
            {
                throw new System.Exception("Match3HexagonalController tidak ditemukan");
            }

            Core.Instance.storageManager.StorageItemCountChanged += this.OnStorageItemCountChanged;
            Core.Instance.dialogueManager.DialogueActionEvent.AddListener(this.OnDialogueActionTriggered);
        }

        private void OnDisable()
        {
            // While the application is quitting, unsubscribing is skipped, so Core's managers are
            // not touched during shutdown.
            if (Core.isQuitting)
            {
                return;
            }

            if (this.match3HexagonalController != null)
            {
                this.match3HexagonalController.tilesExecutedEvent.RemoveListener(TilesExecuted);
                this.match3HexagonalController.honeyReceivedEvent.RemoveListener(HoneyReceived);
                this.match3HexagonalController.bomSetEnabledEvent.RemoveListener(BombSetEnabled);
                this.match3HexagonalController.bombUsedEvent.RemoveListener(BombUsed);
                this.match3HexagonalController.gameReadyEvent.RemoveListener(GameReady);

                if (this.gameTimerController != null)
                {
                    this.gameTimerController.TimerEmptyEvent.RemoveListener(TimerEmptied);
                }
            }

            Core.Instance.storageManager.StorageItemCountChanged -= this.OnStorageItemCountChanged;
            Core.Instance.dialogueManager.DialogueActionEvent.RemoveListener(this.OnDialogueActionTriggered);
        }

        private void Update()
        {
            // Escape opens the pause window only when input is not blocked and no other window is
            // open, so pause never stacks on top of another window.
            if (!Core.Instance.blockInput && Input.GetKeyDown(KeyCode.Escape) && Core.Instance.windowManager.currentActiveWindow == null)
            {
                this.PauseGame();
            }
        }

        /// <summary>
        /// Resets every per-game counter and label, refreshes the bomb and shuffle counts from
        /// owned amulets, and rebuilds the timer. Used both for the first game and by ResetGame.
        /// </summary>
        private void PrepareForNewGame()
        {
            this.honeyCollected = 0;
            this.honeyDisplayed = 0;
            // Shows "0/25" in casual mode and just "0" in hard mode.
            this.honeyCollectedText.SetText(this.honeyDisplayed + (gameMode == GameMode.Casual ? "/" + casualModeHoneyCountTarget : string.Empty));

            this.matchedCount = 0;
            this.longestMatch = 0;
            this.moneyEarned = 0;
            this.coinText.text = this.moneyEarned.ToString();

            this.SetJumlahBom(Core.Instance.amuletsManager.GetOwnedCount(AmuletID.Bomb));
            this.SetJumlahShuffle(Core.Instance.amuletsManager.GetOwnedCount(AmuletID.ShuffleOrb));

            // Resetting to the default first means the bonus below is added to a clean value each
            // game.
            this.gameTimerController.setMaxValue(this.defaultTimerDuration);
            this.gameTimerController.StopTimer();

            // Clears a bomb mode that may have been left on from the previous game.
            this.match3HexagonalController.SetBombEnabled(false);

            float bonusTimerDuration = 0;

            if (Core.Instance.amuletsManager.IsAmuletActive(AmuletID.Chronograph))
            {
                bonusTimerDuration = 60; 
            }

            // Example: a default of 90 with Chronograph active gives a maximum of 150, and the
            // timer value is filled to it.
            this.gameTimerController.setMaxValue(this.gameTimerController.getMaxValue() + bonusTimerDuration);
            this.gameTimerController.setValue(this.gameTimerController.getMaxValue());

            // Hard mode drains the timer at rate -1, or at -0.5 with the Hourglass active, which
            // halves the drain. Casual mode leaves the rate as it was.
            if (gameMode == GameMode.Hard)
            {
                if (Core.Instance.amuletsManager.IsAmuletActive(AmuletID.Hourglass))
                {
                    this.gameTimerController.SetTimeScale(-0.5f);
                }
                else
                {
                    this.gameTimerController.SetTimeScale(-1f);
                }
            }
        }

        public void GameReady()
        {
            // Only hard mode starts the timer, so casual games have no time limit from this class.
            if (this.gameMode == GameMode.Hard)
            {
                this.gameTimerController.StartTimer();
            }
        }

        /// <summary>
        /// Ignored in casual mode. In hard mode, the first empty timer of a game can be rescued
        /// once through a rewarded-ad window. Otherwise the game ends.
        /// </summary>
        void TimerEmptied()
        {
            if (this.gameMode == GameMode.Hard)
            {
                if (!this.helperUsed && WrapperClass.IsAdReady(AdsID.Helper))
                {
                    // Set before the window is shown, so the rescue is offered at most once even
                    // if it is declined.
                    this.helperUsed = true;

                    Core.Instance.windowManager.ShowWindow(
                        "AllScene/WHelper",
                        new WHelperData
                        {
                            spriteName = "chronograph",
                            description = LeanLocalization.GetTranslationText("ho_rescue_info"),
                            acceptedAction = () =>
                            {
                                this.gameTimerController.setValue(this.gameTimerController.getMaxValue());
                            },
                            declinedAction = () =>
                            {
                                // Calling back in after a decline now takes the end-game branch,
                                // because helperUsed is already true.
                                this.TimerEmptied();
                            }
                        },
                        true
                    );
                }
                else
                {
                    if (this.gameTimerController != null)
                    {
                        this.gameTimerController.StopTimer();
                    }

                    // The board is ended and results are saved before the summary window opens.
                    this.match3HexagonalController.EndGame();
                    this.PushResultToSaveGame();
                    this.ShowCompletedSummary();
                }
            }
        }

        private void TilesExecuted(TilesExecutionEventArgument argument)
        {
            // Each tile of color 0 in the match adds one honey, so a three-tile match of color 0
            // adds 3.
            foreach (var item in argument.tileColors)
            {
                if (item == 0)
                {
                    this.AddHoney(1);
                }
            }

            if (this.gameMode == GameMode.Hard)
            {
                // Matches longer than 3 tiles add time using integer division: 4 tiles gives
                // (1/2)×2 = 0, 5 or 6 tiles give 2, and 7 tiles give 4.
                if (argument.tileIndexes.Length > 3)
                {
                    this.gameTimerController.AddTime((argument.tileIndexes.Length - 3) / 2 * 2f);
                }
            }

            // Counts matches, not tiles.
            this.matchedCount += 1;

            // The longest match is measured by the length of tileColors, while the time bonus
            // above uses the length of tileIndexes.
            int currentMatchLength = argument.tileColors.Length;

            if (currentMatchLength > this.longestMatch)
            {
                this.longestMatch = currentMatchLength;
            }

            var prevMoneyEarned = this.moneyEarned;
            // Every match is worth 2 money, whatever its size.
            this.moneyEarned += 2;

            if (this.moneyEarnedCoroutine != null)
            {
                StopCoroutine(this.moneyEarnedCoroutine);
            }
            // The new count-up starts from the previous total. A count-up stopped part-way has its
            // partial value skipped, not resumed.
            this.moneyEarnedCoroutine = StartCoroutine(this.AnimateMoneyEarnedTo(prevMoneyEarned, this.moneyEarned));

            if (this.gameMode == GameMode.Casual)
            {
                // Checked after this match's honey has been added, and with >=, so a match that
                // takes 24 honey to 27 still ends the game.
                if (this.honeyCollected >= casualModeHoneyCountTarget)
                {
                    this.match3HexagonalController.EndGame();
                    this.PushResultToSaveGame();
                    this.ShowCompletedSummary();
                }
            }
        }

        /// <summary>
        /// Counts the coin label from prevValue to targetValue over half a second. The timer is
        /// advanced after the yield, so the first frame shows prevValue. The last line writes the
        /// exact target, whatever the frame timing was.
        /// </summary>
        IEnumerator AnimateMoneyEarnedTo(float prevValue, float targetValue)
        {
            // Animate the counting up of the money text
            var duration = 0.5f;
            float timer = 0;
            while (timer < duration)
            {
                var progress = timer / duration;
                coinText.SetText(Mathf.Lerp(prevValue, targetValue, progress).ToString("0.00"));

                yield return null;
                timer += Time.deltaTime;
            }
            coinText.SetText(targetValue.ToString("0.00"));
        }

        private void PushResultToSaveGame()
        {
            // Set the statistics
            if (this.moneyEarned != 0)
            {
                if (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMinigameReward) || Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMoney))
                {
                    Core.Instance.coinsManager.Add(this.moneyEarned * 2, true, new Vector2(0, -15));
                }
                else
                {
                    Core.Instance.coinsManager.Add(this.moneyEarned, true, new Vector2(0, -15));
                }
            }

            if (this.honeyCollected != 0)
            {
                // Honey is doubled only by DoubleMinigameReward, so 10 honey with only DoubleMoney
                // active adds 10 to the saved total.
                if (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMinigameReward))
                {
                    SaveManager.playerData.totalHoneyCollected += this.honeyCollected * 2;
                }
                else
                {
                    SaveManager.playerData.totalHoneyCollected += this.honeyCollected;
                }
            }

            // The achievement counter gets the undoubled honey count.
            Core.Instance.achievementsManager.IncreaseCounter(AchievementID.SweetBeekeeper, this.honeyCollected);

            SaveManager.SaveGame();
        }

        WLevelComplete wLevelComplete;
        WBoosterInfo wBoosterInfo;
        private void ShowCompletedSummary()
        {
            // In hard mode, the Chronograph and Hourglass effects end along with the game.
            if (gameMode == GameMode.Hard)
            {
                Core.Instance.amuletsManager.EndAmuletEffect(AmuletID.Chronograph);
                Core.Instance.amuletsManager.EndAmuletEffect(AmuletID.Hourglass);
            }

            // 2 when DoubleMinigameReward is active, otherwise 1. WLevelComplete halves the values
            // back for its animation and shows a doubled marker.
            int multipler = 1;
            if (Core.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMinigameReward))
            {
                multipler *= 2;
            }

            var windowGameObject = Instantiate(Resources.Load<GameObject>("Match3Hexagonal/WLevelComplete"));
            var windowController = windowGameObject.GetComponent<WindowController>();

            windowController.ShowWindow();

            this.wLevelComplete = windowGameObject.GetComponent<WLevelComplete>();

            // Lets the window's play-again button call isGameReady and ResetGame here.
            this.wLevelComplete.match3HexagonalGameDataController = this;

            // Each setter on WLevelComplete starts a count-up coroutine, so the values are
            // assigned only after the window is instantiated and shown.
            this.wLevelComplete.HoneyCollected = this.honeyCollected * multipler;
            this.wLevelComplete.LongestMatch = this.longestMatch;
            this.wLevelComplete.MatchedCount = this.matchedCount;
            this.wLevelComplete.MoneyEarned = this.moneyEarned * multipler;

            // The message carries the same multiplied honey count that the summary shows.
            Core.Instance.messageBus.Send("COLLECT_HONEY", this.honeyCollected * multipler);
        }

        public void AddHoney(int count)
        {
            // Only changes the count used for the end condition and the rewards. The label follows
            // HoneyReceived.
            this.honeyCollected += count;
        }

        public void HoneyReceived()
        {
            this.honeyDisplayed += 1;

            this.honeyCollectedText.SetText(this.honeyDisplayed + (gameMode == GameMode.Casual ? "/" + casualModeHoneyCountTarget : string.Empty));
        }

        /// <summary>
        /// Cached owned counts that decide the button behaviour. They are refreshed by SetJumlahBom
        /// and SetJumlahShuffle when a game is prepared and when the storage reports a change.
        /// </summary>
        int jumlahBom = 0;
        int jumlahShuffle = 0;
        public Button tombolBom;
        public Button tombolShuffle;

        public TextMeshProUGUI jumlahBomText;
        public TextMeshProUGUI jumlahShuffleText;

        public TextMeshProUGUI honeyCollectedText;

        /// <summary>
        /// Toggles bomb mode. It turns it off if it is on, or turns it on if at least one bomb is
        /// owned. With none owned, it offers 3 bombs through a rewarded ad once per game, and
        /// otherwise opens the purchase window.
        /// </summary>
        public void TriggerBomb()
        {
            var bomStatus = this.match3HexagonalController.IsBombEnabled();

            if (bomStatus)
            {
                this.match3HexagonalController.SetBombEnabled(false);
            }
            else
            {
                if (jumlahBom > 0)
                {
                    this.match3HexagonalController.SetBombEnabled(true);
                }
                else
                {
                    if (!this.helperUsed && WrapperClass.IsAdReady(AdsID.Helper))
                    {
                        // Replaces {0} with this amount and {1} with the bomb's display name in
                        // the localized helper text.
                        var rewardAmount = 3;

                        Core.Instance.windowManager.ShowWindow(
                            "AllScene/WHelper",
                            new WHelperData
                            {
                                spriteName = "bomb",
                                description = LeanLocalization.GetTranslationText("amulet_helper").Replace("{0}", rewardAmount.ToString()).Replace("{1}", Google2u.BoosterData.Instance.GetRow(AmuletID.Bomb.ToString())._Name),
                                acceptedAction = () =>
                                {
                                    // Here helperUsed is set only on accept, so declining leaves
                                    // the helper available for later. The timer rescue works
                                    // differently.
                                    this.helperUsed = true;
                                    Core.Instance.storageManager.AddItem(AmuletID.Bomb, rewardAmount, true);
                                },
                                declinedAction = () =>
                                {
                                    this.AskToPurchaseBomb();
                                }
                            },
                            true
                        );
                    }
                    else
                    {
                        this.AskToPurchaseBomb();
                    }
                }
            }
        }

        public void AskToPurchaseBomb()
        {
            Core.Instance.windowManager.ShowWindow("AllScene/WBuyAmulet", AmuletID.Bomb);
        }

        public Button butBombIndicator;
        

        private void BombSetEnabled(bool status)
        {
            // The indicator is visible exactly while bomb mode is on.
            butBombIndicator.gameObject.SetActive(status);
        }

        private void BombUsed()
        {   
            // Spends one bomb and leaves bomb mode, so each activation covers a single use.
            Core.Instance.amuletsManager.UseInGame(AmuletID.Bomb, 1, true, tombolBom.transform.position);
            this.match3HexagonalController.SetBombEnabled(false);
        }

        void SetJumlahBom(int jumlah)
        {
            this.jumlahBom = jumlah;

            // Shows the count when bombs are owned. At zero it shows "+", where tapping leads to
            // the helper or the purchase window.
            if (this.jumlahBom > 0)
            {
                this.jumlahBomText.SetText("" + jumlah);
            }
            else
            {
                this.jumlahBomText.SetText("+");
            }
        }

        public void UseShuffleOrb()
        {
            // With orbs owned, the tap is ignored until the board is ready and while a shuffle is
            // running. The tiles are reshuffled before one orb is spent.
            if (jumlahShuffle > 0)
            {
                if (!this.match3HexagonalController.isGameReady())
                {
                    return;
                }

                if (this.match3HexagonalController.IsShuffling())
                {
                    return;
                }

                this.match3HexagonalController.ResetTiles();

                Core.Instance.amuletsManager.UseInGame(AmuletID.ShuffleOrb, 1, true, tombolShuffle.transform.position);
            }
            else
            {   
                if (!this.helperUsed && WrapperClass.IsAdReady(AdsID.Helper))
                {
                    // One orb is offered through the rewarded ad. As with the bomb, helperUsed is
                    // set only if the offer is accepted.
                    var rewardAmount = 1;

                    Core.Instance.windowManager.ShowWindow(
                        "AllScene/WHelper",
                        new WHelperData
                        {
                            spriteName = "shuffle_orb",
                            description =  LeanLocalization.GetTranslationText("amulet_helper").Replace("{0}", rewardAmount.ToString()).Replace("{1}", Google2u.BoosterData.Instance.GetRow(AmuletID.ShuffleOrb.ToString())._Name),
                            acceptedAction = () =>
                            {
                                this.helperUsed = true;
                                Core.Instance.storageManager.AddItem(AmuletID.ShuffleOrb, rewardAmount, true);
                            },
                            declinedAction = () =>
                            {
                                this.AskToPurchaseShuffleOrb();
                            }
                        },
                        true
                    );
                }
                else
                {
                    this.AskToPurchaseShuffleOrb();
                }
            }
        }

        private void AskToPurchaseShuffleOrb()
        {   
            Core.Instance.windowManager.ShowWindow("AllScene/WBuyAmulet", AmuletID.ShuffleOrb);
        }

        void SetJumlahShuffle(int jumlah)
        {
            this.jumlahShuffle = jumlah;

            // Same display rule as the bomb count: a number when positive, "+" at zero.
            if (this.jumlahShuffle > 0)
            {
                this.jumlahShuffleText.SetText("" + jumlah);
            }
            else
            {
                this.jumlahShuffleText.SetText("+");
            }
        }

        public bool isGameReady()
        {
            // Called by the summary window before it allows a replay.
            return this.match3HexagonalController.isGameReady();
        }

        public void ResetGame()
        {
            // Resets the board first, then the counters and the timer, and allows the ad helper
            // again for the new game.
            this.match3HexagonalController.ResetGame();
            this.PrepareForNewGame();
            this.helperUsed = false;
        }

        public void PauseGame()
        {
            Core.Instance.windowManager.ShowWindow("AllScene/WPauseGame", null);
        }

        public void ShowBoosterInfo()
        {   
            // The WBoosterInfo on this window freezes Time.timeScale until the window is
            // destroyed.
            GameObject window = Instantiate(Resources.Load("Match3Hexagonal/WBoosterInfo")) as GameObject;
            window.GetComponent<WindowController>().ShowWindow();
        }

        void OnStorageItemCountChanged(object sender, StorageItemType type, string name, int count, int result)
        {
            // Only hint and booster items matter. The item name has spaces and apostrophes removed
            // and is parsed as an AmuletID. The counts are read back from amuletsManager rather
            // than taken from the event's count argument.
            if (type == StorageItemType.Hint || type == StorageItemType.Booster)
            {
                var amuletID = name.RemoveSpacesAndAposthropes().ParseEnum<AmuletID>();

                if (amuletID == AmuletID.Bomb)
                {
                    SetJumlahBom(Core.Instance.amuletsManager.GetOwnedCount(AmuletID.Bomb));
                }
                else if (amuletID == AmuletID.ShuffleOrb)
                {
                    SetJumlahShuffle(Core.Instance.amuletsManager.GetOwnedCount(AmuletID.ShuffleOrb));
                }
            }
        }

        /// <summary>
        /// Handles tutorial steps. The named tile colliders are made unblockable so they can be
        /// tapped while other input is blocked, and an arrow points at the tile to tap.
        /// </summary>
        private void OnDialogueActionTriggered(string action)
        {
            if (action == "click_tile_1")
            {
                var tile = GameObject.Find("tile_collider_57");
                Core.Instance.SetUnblockableObject(tile);
                Core.Instance.dialogueManager.ShowArrow(tile.transform.position, DialogueManager.DialogueArrow.RIGHT, 0.5f);
            }
            else if (action == "make_a_match")
            {
                var firstTile = GameObject.Find("tile_collider_57");
                Core.Instance.SetUnblockableObject(firstTile);
                var secondTile = GameObject.Find("tile_collider_48");
                Core.Instance.SetUnblockableObject(secondTile);
                var thirdTile = GameObject.Find("tile_collider_59");
                Core.Instance.SetUnblockableObject(thirdTile);
                Core.Instance.dialogueManager.ShowArrow(thirdTile.transform.position, DialogueManager.DialogueArrow.LEFT, 0.5f);
            }
            else if (action == "resume_timer")
            {
                // Restores the hard-mode drain rate that Start set to 0 for the tutorial. In
                // casual mode the timer stays as it is.
                if (gameMode == GameMode.Hard)
                {
                    if (Core.Instance.amuletsManager.IsAmuletActive(AmuletID.Hourglass))
                    {
                        this.gameTimerController.SetTimeScale(-0.5f);
                    }
                    else
                    {
                        this.gameTimerController.SetTimeScale(-1f);
                    }
                }
            }
        }
    }
}
