/*
 * Drives the info window for one hidden-object scene before it is played. Init records the scene,
 * attaches the energy and exp panels and decides between normal and challenging mode through the
 * difficulty toggle. ToggleChangeHandler is the hub: it stores the chosen level, works out the
 * game mode and its energy cost, then refreshes the mode icon, the star row, the item list and the
 * play button. The play button spends the cost computed there, flies a particle along a path and
 * loads the hidden-object scene when that tween ends. Awake must run before Init, because Init
 * fills the item pool Awake creates.
 */
using Lean.Localization;
using System;
using System.Collections.Generic;
using System.Collections;
using Google2u;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Elvevan.UI;
using UnityEngine.UI.Extensions;

namespace Windows.LevelSelect
{
    /// <summary>
    /// Controller for the layout "Windows/LevelSelect/WLevelInfo".
    /// </summary>
	public class WLevelInfo : MonoBehaviour
	{
		#region Main
        public TextMeshProUGUI titleText;
        public TextMeshProUGUI expText;
        public TextMeshProUGUI playBtnText;
		public Image playBtnImg;
		public GameObject itemList;
		public GameObject firstItem;
		public Image modeImage;
		public Dictionary<string, Sprite> levelSelectAtlas;
		public Image previewBackground;
		public GameObject expPanel;
		public GameObject energyPanel;
		public ParticleSystem playPS;
		public GameObject difficultyToggle;
		public Image[] starImages;
		public GameObject nextButton, prevButton;

		private int currentSceneID;
		private List<GameObject> itemGOs;
		/// <summary>
		/// This is false while challenging mode is selected without 5 stars. In that state the play
		/// button shows a tooltip instead of starting.
		/// </summary>
		bool canPlay = true;
		/// <summary>
		/// Stays true until the first ToggleChangeHandler call ends, so that first call neither
		/// saves nor shows the locked-challenge tooltip.
		/// </summary>
		bool fromInit = true;
		
		private void Awake()
		{
			levelSelectAtlas = GameObject.FindGameObjectWithTag("GameController").GetComponent<LevelSelectSceneController>().levelSelectAtlas;
			itemGOs = new List<GameObject>();
		}

		public void Init(int sceneIdx, bool specialQuest = false)
		{
			currentSceneID = sceneIdx;
            // The static scene index is what UpdateItemList reads, rather than currentSceneID.
            HOGameplayManager.HOSceneIdx = currentSceneID;
            Core.Instance.energyManager.SetPanel(energyPanel, true, true);
            Core.Instance.expManager.SetPanel(expPanel, true, true);
			previewBackground.sprite = GameObject.FindGameObjectWithTag("GameController").GetComponent<LevelSelectSceneController>().previewBackgroundSprites[sceneIdx];

			titleText.SetText(SceneInfo.Instance.Rows[sceneIdx]._Name);

			// firstItem becomes slot 0 of the item pool, and UpdateItemList only clones from slot
			// 1 onward.
			itemGOs.Add(firstItem);
            // At 5 or more stars, the toggle mirrors the saved level, with on meaning normal
            // (level 0), and the handler is called directly only when it ends up on. Below 5
            // stars, the toggle is hidden and normal mode is forced, which writes level 0 into the
            // save data.
            if (HOUtilities.GetSceneLevelStar(sceneIdx) >= 5) {
                Toggle diffToggle = difficultyToggle.GetComponent<Toggle>();
                diffToggle.isOn = SaveManager.playerData.sceneCurrentLevel[currentSceneID] == 0;
                if (diffToggle.isOn)
                    ToggleChangeHandler(diffToggle.isOn);
                // Scenes without challenging mode keep the toggle visible, but it is swapped for a
                // gray-scaled button that shows a coming-soon tooltip.
                if (!SceneInfo.Instance.Rows[sceneIdx]._ChallengingModeAvailable)
                    StartCoroutine(DestroyToggleScripts());
            } else {
                difficultyToggle.SetActive(false);
                ToggleChangeHandler(true);
            }
		}

		IEnumerator DestroyToggleScripts() {
			yield return null;
			Transform yellowBtn = difficultyToggle.transform.Find("Background/yellow_button");
			yellowBtn.gameObject.AddComponent<_2dxFX_GrayScale>();
			Destroy(difficultyToggle.GetComponent<ToggleController>());
			Destroy(difficultyToggle.GetComponent<Toggle>());
			// Destroy is carried out after the current frame, so this second wait lets the Toggle
			// go before a Button is added to the same object.
			yield return null;
			Button togBtn = difficultyToggle.AddComponent<Button>();
			togBtn.onClick.AddListener(() => {OnToggleDisabledClick();});
		}

		public void OnButtonClick(string btnName)
		{
			SoundManager.PlaySFX("button_click");

			switch (btnName) {
				case "close":
					Core.Instance.windowManager.CloseActiveWindow();
					break;
				case "play":
					if (canPlay) {
						// No energy is taken while the played count is 1 or less. Otherwise
						// TrySubtract must succeed, or the click does nothing.
						if (Core.Instance.hoGameplayManager.GetHOPlayedCount() <= 1 || Core.Instance.energyManager.TrySubtract(HOGameplayManager.energyCost)) {
							// Input stays blocked until OnParticleTweenComplete loads the scene.
							Core.Instance.blockInput = true;
							HOGameplayManager.storyMode = true;

							// The Vector2 points get z 0, so the particle path stays flat even
							// though the mode is Full3D.
							playPS.transform.DOPath(new Vector3[] {new Vector2(-2, -0.3f), new Vector2(2, 0.3f), new Vector2(0, -2.5f)}, 1.5f, PathType.CatmullRom, PathMode.Full3D, 10)
							.OnComplete(() => {OnParticleTweenComplete();});
							playPS.Play();

							Core.Instance.dialogueManager.DialogueEvent("clicked_play");
							SoundManager.PlaySFX("title_animation");
						}
					} else {
						Core.Instance.tooltipManager.ShowTooltip(string.Empty, LeanLocalization.GetTranslationText("challenge_mode_locked"), playBtnImg.transform.position, TooltipArrow.AUTO, 200, 0.5f);
					}
					break;
				case "mode":
					if (Elvevan.HM4.Settings.unlockAllFeatures)
						Core.Instance.windowManager.ShowWindow("LevelSelect/WSelectHOGameMode");
					else {
						string mode;
						// Classic mode is named by its search mode in the tooltip; any other mode
						// is named by itself.
						if (HOGameplayManager.HOGameMode == HOGameMode.Classic) mode = HOGameplayManager.HOSearchMode.ToString();
						else mode = HOGameplayManager.HOGameMode.ToString();
						Core.Instance.tooltipManager.ShowTooltip(Utilities.AddSpacesToSentence(mode) + " Mode", string.Empty, modeImage.transform.position, TooltipArrow.AUTO, 200, 0.5f);
					}
					break;
			}
		}

		public void OnParticleTweenComplete() {
			Core.Instance.LoadScene(SceneID.HiddenObjectScene);
			Core.Instance.blockInput = false;
		}


		public void ChangeHOGameMode(string mode, string searchMode = "")
		{
			string code = mode;

            // fix scaling
            modeImage.transform.localScale = Vector3.one;
            // Only C and M take the search suffix for the icon lookup. Mr is looked up without it
            // and gets it further down.
            if (mode == "C" || mode == "M")
                code = code + searchMode;

			// Codes with no texture fall back to the CW icon. The code then stays CW unless the
			// suffix step below rebuilds it.
			if (HOUtilities.GetModeTexture(code) != "error") 
				modeImage.sprite = levelSelectAtlas[HOUtilities.GetModeTexture(code)];
			else { // settings mode or other unused modes
				code = "CW";
				modeImage.sprite = levelSelectAtlas[HOUtilities.GetModeTexture(code)];
			}
			
			// Check for image excess when dealing with different languages
			modeImage.SetNativeSize();
			// Wide icons are shrunk uniformly to 45 units, so a preferred width of 90 gives scale
			// 0.5. The scale is reset to one above so it does not compound across calls.
			if (modeImage.preferredWidth > 45) {
				modeImage.transform.localScale = new Vector3(45.0f/modeImage.preferredWidth, 45.0f/modeImage.preferredWidth, 1.0f);
			}

			// restore before changes
			_2dxFX_GrayScale grayScale = modeImage.gameObject.GetComponent<_2dxFX_GrayScale>();
			// The gray-scale effect is kept only for Mo, and any other code removes one left from
			// an earlier call.
			if (code != "Mo" && grayScale){
				Destroy(grayScale);
			}

			// Some mode uses different mode
			if (code == "Mo") {
				if (!grayScale) {
					modeImage.gameObject.AddComponent<_2dxFX_GrayScale>();
				}
			} else if (code == "Up") {
				// Up flips the icon vertically and replaces any width scaling set above.
				modeImage.transform.localScale = new Vector3(1.0f, -1.0f, 1.0f);
			}

			// The code handed to SetGameMode carries the search suffix once for C, M and Mr.
			if (searchMode != string.Empty) {
				if (mode == "C" || mode == "M" || mode == "Mr") {
					code = mode + searchMode;
				}
			}

			// ToggleChangeHandler passes no search mode, so from there the code reaching
			// SetGameMode is the mode as given, or CW after a fallback. Mode "C" with search mode
			// "X" would give "CX".
			HOUtilities.SetGameMode(code);
		}

		public void UpdateStarDisplay()
		{
			int starToDisplay;
            
            // Normal mode
            if (SaveManager.playerData.sceneCurrentLevel[currentSceneID] == 0) {
                // Normal mode shows one more star than stored, capped at 5, so 3 stored stars show
                // 4. Challenging mode counts from the sixth star: 7 stored show 3, while 2 stored
                // give -2, which is clamped to 0 below.
                starToDisplay = 
                Mathf.Min(5, 
                    // stars mastered or so far gotten 0 for particular mode (so far played,level)
                    SaveManager.playerData.sceneCurrentStars[currentSceneID] + 1); 
            }
            // Challenging mode
            else {
                starToDisplay = 
                Mathf.Min(5, SaveManager.playerData.sceneCurrentStars[currentSceneID] + 1 - 5); 
            }
			if (starToDisplay < 0) starToDisplay = 0;

            // Stops star tweens and resets their scale
			for (int i = 0; i < 5; i++) 
			{
                // This expects at least five star images. Old pulse tweens are killed and the
                // scale reset so that repeated redraws do not stack loops.
                DOTween.Kill(starImages[i].transform, false);
				starImages[i].transform.localScale = Vector3.one;
			}
            
            // Loop and display stars one by one
			for (int i = 0; i < starToDisplay; i++)
			{
				// Each star's fill comes from HOUtilities. Mastered stars use gold in normal mode
				// or emerald in challenging mode; others use the matching silver sprite.
				starImages[i].fillAmount = HOUtilities.GetStarFillAmount(currentSceneID, i);

                // Check whether star needs mastered star or the silver star
                if (HOUtilities.IsMasteredStar(currentSceneID, i))
                    starImages[i].sprite = Core.Instance.iconsAtlas[SaveManager.playerData.sceneCurrentLevel[currentSceneID] == 0 ? "gold_star" : "emerald_star"];
                else 
                    starImages[i].sprite = Core.Instance.iconsAtlas[SaveManager.playerData.sceneCurrentLevel[currentSceneID] == 0 ? "silver_star" : "silver_emerald_star"];
				
				// Set pulsating for full filled star
				if (Mathf.Approximately(starImages[i].fillAmount, 1.0f)) {
					// Only completely filled stars pulse between scale 1 and 1.1 and get a
					// shimmer. Partly filled ones lose any leftover shiny reflection.
					starImages[i].transform.DOScale(1.1f, 1.0f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InSine);
					starImages[i].gameObject.AddShimmerEffect();
				} else { // Reset settings
					Destroy(starImages[i].gameObject.GetComponent<_2dxFX_Shiny_Reflect>());
				}
			}
            
            // Disables star not obtained/filled yet
			for (int i = starToDisplay; i < 5; i++)
			{
				// Stars past the displayed count are emptied to fill 0.
				starImages[i].fillAmount = 0;
			}
		}

		/// <summary>
		/// Updates the item lists. No animation.
		/// </summary>
		public IEnumerator UpdateItemList(bool fromInit = false)
		{
			// List of the item names to be deployed
			List<string> itemNames = new List<string>();

			// The item count comes from the drop-chance list. Names come from _ItemDrop in normal
			// mode or _ItemDrop2 in challenging mode, read at the same indices. The fromInit
			// parameter hides the field of the same name.
			int totalItems = HOUtilities.GetSceneDropChance(HOGameplayManager.HOSceneIdx).Count;
			for (int i = 0; i < totalItems; i++) {

				if (SaveManager.playerData.sceneCurrentLevel[HOGameplayManager.HOSceneIdx] == 0) 
					itemNames.Add(SceneInfo.Instance.Rows[HOGameplayManager.HOSceneIdx]._ItemDrop[i]);
				else 
					itemNames.Add(SceneInfo.Instance.Rows[HOGameplayManager.HOSceneIdx]._ItemDrop2[i]);
			}

			// Instantiate item gameobjects as necessary
			for (int j = 1; j < totalItems; j++) {
				// Here the pool only grows: each slot missing for the current count is cloned from
				// firstItem.
				if (itemGOs.Count <= j) {
					GameObject go = Instantiate(firstItem, firstItem.transform.parent, false);
					itemGOs.Add(go);
				}
			}

			// Now set each gameobject
			for (int k = 0; k < itemGOs.Count; k++) {
				if (k < totalItems) {
					// Activate
					itemGOs[k].SetActive(true);
					Image itemImage = itemGOs[k].GetComponent<Image>();
					itemImage.sprite = Core.Instance.iconsAtlas[Utilities.TitleCaseToSnakeCase(itemNames[k])];
					itemImage.SetNativeSize();
					Utilities.FitImageIntoRect(itemImage, 60, 60);
                } else {
					// Deactivate/Destroy
					GameObject go = itemGOs[k];
					itemGOs.Remove(go);
					Destroy(go);
					// Slots past the count are removed and destroyed, and k steps back because
					// Remove shifts the next slot into index k. With 3 items and 5 slots, slots 3
					// and 4 go and the pool ends at 3.
					k--;
				}
			}

			// Waits one frame after the item objects are set before the scroll snap is rebuilt.
			yield return null;
       
            // Any existing snap component is dropped on every call. Under 7 items, scrolling and
            // the paging buttons are turned off and the list returns to its left edge. With 7 or
            // more, a new HorizontalScrollSnap is wired to the buttons.
            HorizontalScrollSnap snapper = itemList.GetComponent<HorizontalScrollSnap>();
            if (snapper != null) {
                Destroy(snapper);
            }
            // Toggle horizontal scroll
            if (totalItems < 7) {
                prevButton.SetActive(false);
                nextButton.SetActive(false);
                itemList.GetComponent<ScrollRect>().horizontal = false;
                itemList.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0;
            }
            else {
                prevButton.SetActive(true);
                nextButton.SetActive(true);
                snapper = itemList.AddComponent<HorizontalScrollSnap>();
                snapper.NextButton = nextButton;
                snapper.PrevButton = prevButton;
                snapper.pagesOffset = 5;
                snapper.UseFastSwipe = false;
                itemList.GetComponent<ScrollRect>().horizontal = true;
            }

			// After the first pass, picking challenging mode with fewer than 5 stars shows the
			// locked tooltip at the toggle. Otherwise any open tooltip is hidden.
			if (!fromInit && SaveManager.playerData.sceneCurrentLevel[currentSceneID] == 1 && SaveManager.playerData.sceneCurrentStars[currentSceneID] < 5) {
				Core.Instance.tooltipManager.ShowTooltip(string.Empty, LeanLocalization.GetTranslationText("challenge_mode_locked"), difficultyToggle.transform.position, TooltipArrow.AUTO, 200, 0.5f);
			} else
				Core.Instance.tooltipManager.HideTooltipImmediately();
		}

		/// <summary>
		/// Gets toggle on/off event. Updates certain stuffs in the display.
		/// </summary>
		public void ToggleChangeHandler(bool isOn)
		{
			// On means normal mode (level 0) and off means challenging mode (level 1). This writes
			// straight into the save data, which is only saved at the end when the call is not the
			// first.
			SaveManager.playerData.sceneCurrentLevel[currentSceneID] = isOn ? 0 : 1;

			string mode;
			// Get currently played (or not played) game mode
            // Should not be null if HO scene has been played
			if (SaveManager.playerData.sceneCurrentGameMode != null && !string.IsNullOrEmpty(HOUtilities.GetCurrentPlayedGameMode(currentSceneID)))
			    mode = HOUtilities.GetCurrentPlayedGameMode(currentSceneID);
            // Otherwise get mode from googlesheet
            else {
				mode = HOUtilities.GetModeCode(currentSceneID);
				HOUtilities.SetCurrentPlayedGameMode(currentSceneID, mode);
			}
			
			// Check whether game mode has bonus mode flag (whether using regular energy or not)
			int bonusModeFlag = mode.IndexOf("_");

            // Without an underscore, a 5-star scene costs 60 in normal mode and 75 in challenging
            // mode. Other star counts read SceneStarData at row starCount, or starCount + 6 in
            // challenging mode.
            int starCount = HOUtilities.GetSceneLevelStar(currentSceneID, false);
            // Mode from google sheet
			if (bonusModeFlag < 0) {
                // Mode 5 star challenging mode is different
				if (starCount == 5)
                    HOGameplayManager.energyCost = SaveManager.playerData.sceneCurrentLevel[currentSceneID] == 0 ? 60 : 75;
                else
					HOGameplayManager.energyCost = SceneStarData.Instance.Rows[SaveManager.playerData.sceneCurrentLevel[currentSceneID] == 0 ? starCount:starCount+6]._BonusModeEnergyCost;
            } else {
				// A mode like "X_40" carries its own cost, 40, and is stripped to "X" below. The
				// Fairy Pendant then floors 80 percent of whichever cost was chosen, so 75 becomes
				// 60 and 40 becomes 32.
				HOGameplayManager.energyCost = Convert.ToInt32(mode.Substring(bonusModeFlag + 1));
			}

            // Consider Benefit of Fairy Pendant
            if (Core.Instance.amuletsManager.IsAmuletActive(AmuletID.FairyPendant))
                HOGameplayManager.energyCost = Mathf.FloorToInt(HOGameplayManager.energyCost * 0.8f);

			// Strip number
			if (bonusModeFlag >= 0)
				mode = mode.Substring(0, mode.IndexOf("_"));
            
            // Resort photo
            if (Core.Instance.amuletsManager.IsAmuletActive(AmuletID.Picturesque))
                mode = "CP";

			// Updates mode image and subsequent adjustments
			ChangeHOGameMode(mode);

			// Updates star display
			UpdateStarDisplay();

			// Update the item list
			StartCoroutine("UpdateItemList", fromInit);

			// Update the play button
			// Was the level played in the normal mode?
			if (SaveManager.playerData.sceneCurrentLevel[currentSceneID] == 1 && SaveManager.playerData.sceneCurrentStars[currentSceneID] < 5) {
				// A red button marks a challenge that is still locked. The click then shows the
				// locked tooltip instead of playing.
				canPlay = false;
                playBtnImg.sprite = Core.Instance.windowAtlas["btn_red"];
			} else {
				canPlay = true;
				playBtnImg.sprite = Core.Instance.windowAtlas["btn_blue"];
			}

			// Update exp
			double expRewardRaw = HOUtilities.GetSceneExpReward(currentSceneID, SaveManager.playerData.sceneCurrentLevel[currentSceneID]);
            // The raw reward is shown first. When the exp bonus raises it, the text counts up to
            // the boosted value over one second.
            double expRewardWithMultiplier = Core.Instance.expManager.GetExpWithBonusApplied(HOUtilities.GetSceneExpReward(currentSceneID, SaveManager.playerData.sceneCurrentLevel[currentSceneID]));
			
            expText.SetText("x" + expRewardRaw);
			// Display animation for amulet gain (if available)
			if (expRewardWithMultiplier > expRewardRaw) {
                Debug.Log("Twice");
                Debug.Log(expRewardRaw + " and " + expRewardWithMultiplier);
                StartCoroutine(ChangeExpTextValue((float)expRewardRaw, (float)expRewardWithMultiplier, 1.0f));
            }

			// Update play button text - show energy cost
			playBtnText.SetText(LeanLocalization.GetTranslationText("play") + " -" + HOGameplayManager.energyCost + Utilities.GetIcon("energy"));
			
			// Offer refill if can't afford
			if (!Core.Instance.energyManager.HasAmount(HOGameplayManager.energyCost)) {
				// A refill offer is tried whenever the current energy can't cover the cost just
				// computed.
				Core.Instance.specialOfferManager.ActivateOfferIfMetRequirement((int)SpecialOfferRequirement.LessEnergy);
			}

			// Save data (toggle on/off)
			if (!fromInit) SaveManager.SaveGame();
            // The item-list coroutine started above received the field's value at call time, so it
            // sees true only on the first call. Clearing the field lets later toggles save and
            // show the locked tooltip.
            fromInit = false;
		}

		/// <summary>
		/// Counts the text from startExp to targetExp over duration seconds, showing truncated
		/// whole numbers. Lerp clamps its factor at 1, so the last frame shows the target. The
		/// green color set here is not reset afterwards.
		/// </summary>
		private IEnumerator ChangeExpTextValue(float startExp, float targetExp, float duration) {

			float currentExp = startExp;
			bool done = false;
			float elapsedTime = 0;
			expText.color = new Color32(0, 255, 0, 255);
			while (!done) {
				elapsedTime += Time.deltaTime;
				currentExp = Mathf.Lerp(startExp, targetExp, elapsedTime/duration);
            
				expText.SetText("x" + (int)currentExp);

				if (elapsedTime >= duration) {
					done = true;
				}
				yield return null;
			}
			yield return null;
		}

		private void OnToggleDisabledClick() {
			Core.Instance.tooltipManager.ShowTooltip(string.Empty, LeanLocalization.GetTranslationText("coming_soon"), difficultyToggle.transform.position, TooltipArrow.AUTO, 200, 0.5f);
		}
		#endregion

		#region LayoutCallbacks
		private void OnWindowClosed()
		{
			// Reset panel
			Core.Instance.energyManager.SetPanelToNull(true);
			Core.Instance.expManager.SetPanelToNull(true);

			// Kill all DOTween for stars
			for (int i = 0; i < starImages.Length; i++) {
				DOTween.Kill(starImages[i].transform);
			}
		}
		#endregion
	}
}
