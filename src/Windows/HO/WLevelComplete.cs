/*
 * Builds and animates the results window shown when a hidden-object level is finished.
 * InitWithData takes the level's completion data and sets the bonus button and star images, then
 * rolls and merges the drop rewards and spawns an icon for each. In story mode it also credits
 * coins and score and appends experience and an optional chest. After that it writes the summary,
 * saves, reports the play result and starts AnimationCor, which types out the summary, flies
 * particles to the current star and tweens its fill. dropItemList is shared state: the "map"
 * button hands it to the scene loader for AddItemAfterLoad, and a rewarded ad triggers
 * OnBonusGranted to add special-offer coins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using Lean.Localization;
using System.Linq;
using System.Text;
using Google2u;

namespace Windows.HO
{
	public class WLevelComplete : MonoBehaviour
	{
		#region Variables
		public GameObject itemList;
		public GameObject banner;
		public GameObject tipsAndFactsTitle;
		public Image previewBackground;
		public TextMeshProUGUI titleText;
		public TextMeshProUGUI summaryText;
		public ParticleSystem completePS;
		public Image[] starImages;
		public Button shareButton;
		public Button bonusButton;
		public TextMeshProUGUI shareButtonText;

		/// <summary>
		/// Holds the merged drops plus any experience and chest entries appended later; the whole
		/// list is handed to the next scene on "map".
		/// </summary>
		List<RegularData> dropItemList;
		WLevelCompleteData data;
		/// <summary>
		/// Percent chance for the bonus button: a roll from 0 to 99 must be below 35, so 35 of 100
		/// outcomes show it.
		/// </summary>
		public const int BONUS_CHANCE = 35;
		/// <summary>
		/// Starts true and is only ever set to false afterwards, so once the roll fails or the
		/// bonus is granted the button stays hidden.
		/// </summary>
		bool isBonusAvailable = true;
		/// <summary>
		/// When set, UpdateStars and AnimationCor shift their star index by one and the just-earned
		/// star pops in once, after which UpdateStars clears the flag.
		/// </summary>
		bool tweenLastStarScale = false;
		bool shareMasteryAchieved = false;
		#endregion

		#region Monobehaviour
		/// <summary>
		/// Subscriptions are paired with the removals in OnDisable so a disabled window no longer
		/// reacts to mastery or ad rewards.
		/// </summary>
		void OnEnable()
		{
			Singleton<Core>.Instance.hoGameplayManager.MasteryStarAchieved += MasterStarAchievedHandler;
			WrapperClass.OnRewardGranted += OnBonusGranted;
		}

		void OnDisable()
		{
			// While the application quits, unsubscribing is skipped so the Core singleton is not
			// touched during shutdown.
			if(Core.isQuitting)
				return;
			Singleton<Core>.Instance.hoGameplayManager.MasteryStarAchieved -= MasterStarAchievedHandler;
			WrapperClass.OnRewardGranted -= OnBonusGranted;
		}
		#endregion

		#region public Function
		public void InitWithData (WLevelCompleteData completeData)
		{
			// WaitForSeconds in AnimationCor runs on scaled time, so a paused time scale would
			// freeze the reveal sequence.
			Time.timeScale = 1;
			data = completeData;

			previewBackground.sprite = this.data.bgSprite;

			// UpdateButtons reads data.helperUsed, so data must be assigned before this call.
			UpdateButtons ();

			// Expects at least five star images; each gets a shimmer effect that starts off, and
			// UpdateStars later turns on the shine for full stars.
			for (int i = 0; i < 5; i++) {
				var shininess = Utilities.AddShimmerEffect (starImages [i].gameObject);
				shininess.enabled = false;
			}
			UpdateStars ();

			dropItemList = new List<RegularData> ();
			// On this particular played count the drop is fixed at five magnifiers instead of a
			// random roll.
			if(Singleton<Core>.Instance.hoGameplayManager.GetHOPlayedCount() == 2)
			{
				dropItemList.Add(Utilities.ParseRegular("5 magnifier", ParseRegularFormat.NormalWithAmount).First());
			}
			else
			{
				dropItemList = GenerateDropItemHO ();
				// With BiggerSocks a second batch is rolled with additionallyGenerated set, so
				// only the scene drop repeats and cat outfit and seasonal drops are not rolled
				// twice.
				if (Singleton<Core>.Instance.amuletsManager.IsAmuletActive(AmuletID.BiggerSocks))
				{
					dropItemList.AddRange(GenerateDropItemHO(true));
				}
			}
			// Each pass looks for the next later entry with the same type and name, sums its
			// amount into position i and removes it; for example "2 magnifier" and "3 magnifier"
			// become one entry of 5.
			for (int i = 0; i < dropItemList.Count; i++) {
				var drop = dropItemList [i];
				int nextIdx = dropItemList.FindIndex (i + 1, n => 
					drop.type.Equals (n.type) && drop.name.Equals (n.name));
				if (nextIdx >= 0) {
					// A new entry is built with the summed amount, keeping the first entry's
					// texture, index and additional data.
					dropItemList [i] = new RegularData () {
						type = drop.type,
						name = drop.name,
						amount = drop.amount + dropItemList [nextIdx].amount,
						texture = drop.texture,
						idx = drop.idx,
						additionalData = drop.additionalData
					};
					dropItemList.RemoveAt (nextIdx);
				}
			}

			// One icon per merged drop, looked up in the icon atlas by texture key and scaled to
			// fit 80 by 80; the experience and chest entries added further down come after this
			// loop and get no icon.
			for (int i = 0; i < dropItemList.Count; i++) {
				GameObject item = Instantiate (Resources.Load ("AllScene/Item Info No BG")) as GameObject;
				item.transform.SetParent (itemList.transform,false);
				Image img = item.GetComponent<Image> ();
				TextMeshProUGUI amount = item.transform.Find ("Amount Text").GetComponent<TextMeshProUGUI> ();
				img.sprite = Singleton<Core>.Instance.iconsAtlas [dropItemList [i].texture];
				img.SetNativeSize ();
				Utilities.FitImageIntoRect (img, 80, 80);
				amount.SetText ("x" + dropItemList [i].amount);	
				item.AddComponent<ShowTooltipOnClick>();
			}

			// Called before the story-mode block so the flag is ready for UpdateStars and
			// AnimationCor.
			tweenLastStarScale = HOUtilities.AddLastPlayedCounter (HOGameplayManager.HOSceneIdx);
			HOUtilities.SetCurrentPlayedGameMode (HOGameplayManager.HOSceneIdx, string.Empty);
			int achievedExp = 0;
			if (HOGameplayManager.storyMode) {
				double timeBonus = this.data.timeBonus;
				// A negative time bonus is clamped to zero so it never subtracts coins; the
				// summary shows "-" for it instead.
				if (timeBonus < 0) {
					timeBonus = 0;
				}
				Singleton<Core>.Instance.coinsManager.Add (Singleton<Core>.Instance.coinsManager.GetCoinsWithBonusApplied (this.data.moneyGot + timeBonus));
				// Fires only when this level crosses the 1000 mark, e.g. a score of 950 plus 80
				// earned gives 1030 and triggers it, while 1030 plus more does not.
				if (SaveManager.playerData.totalScore < 1000 && (SaveManager.playerData.totalScore + this.data.moneyGot + timeBonus) >= 1000)
				{
					Singleton<Core>.Instance.analyticsManager.TrackEvent("Earned 1000 coins");
				}
				// The score adds the raw amount, while the coins credited above have the coins
				// manager's bonus applied.
				SaveManager.playerData.totalScore += this.data.moneyGot + timeBonus;
				GooglePlayManager.Instance.SubmitScoreById ("YOUR_LEADERBOARD_ID", (long)SaveManager.playerData.totalScore);
				int starIdx = HOUtilities.GetSceneLevelStar (HOGameplayManager.HOSceneIdx, false);
				// Experience comes from the scene's reward at its current level, with the
				// experience bonus applied and then truncated to an int.
				achievedExp = (int)Singleton<Core>.Instance.expManager.GetExpWithBonusApplied (HOUtilities.GetSceneExpReward (HOGameplayManager.HOSceneIdx, SaveManager.playerData.sceneCurrentLevel [HOGameplayManager.HOSceneIdx]));
				dropItemList.Add (new RegularData () { type = RegularType.Experience, amount = achievedExp });
				// Random.Range with ints excludes the upper bound, so star index 0 or 2 gives
				// chest 1 to 4, 1 or 3 gives 3 to 5, and any other index gives 1 to 5.
				if (HOSystem.rewardChest) {
					int starDropIdx = HOUtilities.GetSceneLevelStar (HOGameplayManager.HOSceneIdx, false);
					int chestType = 0;
					switch (starDropIdx) {
					case 0:
					case 2:
						chestType = UnityEngine.Random.Range (1, 5);
						break;
					case 1:
					case 3:
						chestType = UnityEngine.Random.Range (3, 6);
						break;
					default:
						chestType = UnityEngine.Random.Range (1, 6);
						break;
					}
					// The chest string has the form "1 <chest id in lower case> chest_<type>" and
					// is parsed like any other regular reward.
					dropItemList.Add (Utilities.ParseRegular ("1 " + this.data.chestID.ToString ().ToLower () + " chest_" + chestType, ParseRegularFormat.NormalWithAmount).First());
				}
			}

			// UpdateSummaryText makes the text fully visible and refreshes textInfo, then
			// visibility drops to zero so AnimationCor can type it out using the stored character
			// count.
			UpdateSummaryText ();
			summaryText.maxVisibleCharacters = 0;

			SaveManager.SaveGame ();
			// Only Item and EventItem drops are reported by name in the play result; coins,
			// experience and chests are left out.
			var itemsDropped = new List<string>();
			dropItemList.ForEach(drop => {
				if(drop.type == RegularType.Item || drop.type == RegularType.EventItem)
					itemsDropped.Add(drop.name);
			});
			Singleton<Core>.Instance.hoGameplayManager.AssignPlayResult (new HOGameplayData () {
				sceneIdx = HOGameplayManager.HOSceneIdx,
				sceneLevel = SaveManager.playerData.sceneCurrentLevel[HOGameplayManager.HOSceneIdx],
				gameMode = HOGameplayManager.HOGameMode.ToString(),
				completionTime = this.data.completionTime,
				coinCollected = this.data.coinsFound,
				achievedExperience = achievedExp,
				customerServedCount = this.data.custServed,
				usedHint = this.data.usedHint,
				itemSoldCount = this.data.itemsFound,
				itemDropped = itemsDropped,
				chainBonusCount = this.data.chainBonusCount,
				averageSatisfaction = this.data.satisfaction,
				achievedMoney = (float)this.data.moneyGot
			});

			StartCoroutine ("AnimationCor");
			// Difference mode swaps the tips-and-facts title for the banner.
			if(HOGameplayManager.HOGameMode == HOGameMode.Difference)
			{
				banner.SetActive(true);
				tipsAndFactsTitle.SetActive(false);
			}
			if(Singleton<Core>.Instance.dialogueManager.ShowDialogueIfMetRequirement(DialogueID.Mastery_Tutorial, true))
			{
				Singleton<Core>.Instance.blockInput = true;
			}
		}

		/// <summary>
		/// Shows an interstitial on every even played count, e.g. after the 2nd, 4th and 6th
		/// levels.
		/// </summary>
		void OnWindowOpened()
		{
			Time.timeScale = 1;
			if (HOUtilities.GetHOPlayedCount () % 2 == 0)
				WrapperClass.ShowAd (AdsID.Interstitial);
		}

		/// <summary>
		/// StringBuilder.Replace acts on the whole builder, so each translation's placeholders are
		/// replaced right after it is appended, before the next line brings its own {0}.
		/// </summary>
		public void UpdateSummaryText(bool specialOffer = false)
		{
			double timeBonus = data.timeBonus;
			// The shown time bonus keeps the raw value or "-", while the clamped value feeds the
			// money-earned total.
			string timeBonusText = timeBonus < 0 ? "-" : Utilities.GetIcon ("money") + Utilities.AddCommas (data.timeBonus);
			if (timeBonus < 0) {
				timeBonus = 0;
			}
			StringBuilder builder = new StringBuilder (50);
			builder.Append (LeanLocalization.GetTranslationText ("customers_served").Replace ("{0}", data.custServed.ToString ()).Replace ("{1}", data.goalTarget.ToString ()));
			// Without a chest the first line also shows money from customers alone, moneyGot minus
			// moneyFromItem, e.g. 500 minus 120 shows 380.
			if (!HOSystem.rewardChest) {
				builder.Append (" : ").Append (Utilities.GetIcon ("money")).AppendLine (Utilities.AddCommas (data.moneyGot - data.moneyFromItem));
			} else {
				builder.AppendLine ();
			}
			builder
			.Append (LeanLocalization.GetTranslationText ("coins_found"))
			.Replace ("{0}", data.coinsFound.ToString ())
			.Replace ("{1}", data.totalCoinsScattered.ToString ())
			.Replace ("{2}", Utilities.GetIcon ("money") + Utilities.AddCommas(data.moneyFromItem))
			.AppendLine ()
			.AppendLine(LeanLocalization.GetTranslationText("time_bonus"))
			.Replace("{0}", timeBonusText)
			.Append(LeanLocalization.GetTranslationText("money_earned"))
			.Replace("{0}", Utilities.GetIcon("money") + Utilities.AddCommas(data.moneyGot + timeBonus) +
				(Singleton<Core>.Instance.customBoosterManager.IsActive(CustomBoosterID.DoubleMoney) ? " x2" : string.Empty));
			// The special-offer line appears only when called from OnBonusGranted after the reward
			// ad.
			if (specialOffer)
				builder.AppendLine().Append(LeanLocalization.GetTranslationText("special_offer_withvalue").Replace("{0}", Utilities.GetIcon("money") + Utilities.AddCommas(data.specialOffer)));
			builder.AppendLine().Append(LeanLocalization.GetTranslationText("total_money"))
				.Replace("{0}", Utilities.GetIcon("money") + Utilities.AddCommas(SaveManager.playerData.totalCoins));

			if (HOSystem.rewardChest)
				builder.AppendLine ().Append (LeanLocalization.GetTranslationText ("chest_earned"))
				.Replace("{0}", " 1 " + Utilities.GetIcon(data.chestID.ToString().ToLower() + "_chest"));

			summaryText.text = builder.ToString();
			// Forces TextMeshPro to lay out the new text now so textInfo.characterCount matches it
			// on the next line and in AnimationCor.
			summaryText.ForceMeshUpdate();
			summaryText.maxVisibleCharacters = summaryText.textInfo.characterCount;
		}

		/// <summary>
		/// Chest rewards rule the bonus out entirely; otherwise the bonus roll repeats on every
		/// call until a roll fails or the bonus is granted.
		/// </summary>
		public void UpdateButtons()
		{
			if (HOSystem.rewardChest) {
				isBonusAvailable = false;
				Debug.Log ("Bonus not available for chest reward.");
			}
			if (isBonusAvailable) {
				// A roll of 20 keeps the bonus, while 40 hides it for good.
				int randomValue = UnityEngine.Random.Range (0, 100);
				if (randomValue >= BONUS_CHANCE) {
					isBonusAvailable = false;
				}
				Debug.Log ("Show bonus button random chance, randomed: " + randomValue + ". Chance is " + BONUS_CHANCE + "%. Should random < " + BONUS_CHANCE + " to show");
			}
			// The button needs a ready reward ad, a still-available bonus and no helper used
			// during the level.
			bool showBonus = WrapperClass.IsAdReady(AdsID.SuccessLevelComplete) && isBonusAvailable && !data.helperUsed;
			bonusButton.gameObject.SetActive(showBonus);
			shareButton.gameObject.SetActive(false);
			shareButtonText.text = Utilities.GetIcon("fb_logo") + " " + LeanLocalization.GetTranslationText("share");
		}
			
		public void OnButtonClick(string btnName)
		{
			SoundManager.PlaySFX("button_click");
			switch (btnName) {
			case "map":
				// dropItemList is passed along with the scene load and given back to
				// AddItemAfterLoad as its argument once the map scene is up.
				Singleton<Core>.Instance.LoadScene (SceneID.LevelSelectScene, AddItemAfterLoad, dropItemList);
				break;
			case "share":
				break; 
			case "bonus":
				if (Debug.isDebugBuild) {
					Debug.Log ("bonus money!");
				}
				// The reward is not granted here; it arrives through OnRewardGranted, which calls
				// OnBonusGranted.
				WrapperClass.ShowAd (AdsID.SuccessLevelComplete);
				break;
			case "banner":
				Application.OpenURL ("http://promo.example/endless");
				break;
			}
		}

		public void AddItemAfterLoad(object items)
		{
			// The object must be the List<RegularData> passed from the map button; granting waits
			// 0.1 seconds after the load callback.
			DOVirtual.DelayedCall (0.1f, () => ((List<RegularData>)items).AddRegular (true));
		}

		/// <summary>
		/// Title scales in from zero after 0.4 seconds, then after 1.2 seconds the summary reveals
		/// one character per frame, so 120 characters take 120 frames.
		/// </summary>
		public IEnumerator AnimationCor()
		{
			titleText.transform.DOScale(0f, 0.6f).From().SetDelay(0.4f);
			yield return new WaitForSeconds (1.2f);
			int summaryTextLength = summaryText.textInfo.characterCount;
			while (summaryText.maxVisibleCharacters < summaryTextLength) {
				yield return null;
				summaryText.maxVisibleCharacters++;
			}
			yield return new WaitForSeconds (0.2f);
			// A star index of 5, or a just-earned last star, steps back one, e.g. 5 becomes 4, so
			// the particles and fill target the star being filled.
			int starIdx = HOUtilities.GetSceneLevelStar(HOGameplayManager.HOSceneIdx, false);
			if(starIdx == 5 || tweenLastStarScale)
				starIdx--;
			completePS.transform.DOPath (new Vector3[] {new Vector2(-2f, 2.3f), new Vector2(2f, 2.5f), starImages[Mathf.Min(4, starIdx)].transform.position}, 1.5f, PathType.CatmullRom, PathMode.Full3D);
			completePS.Play ();
			yield return new WaitForSeconds(1.5f);
			completePS.Stop ();
			yield return new WaitForSeconds(0.2f);
			// Tween duration equals the fill difference in seconds, e.g. filling from 0.25 to 0.75
			// takes 0.5 seconds, and UpdateStars refreshes sprites and loops once it ends.
			float targetFill = HOUtilities.GetStarFillAmount(HOGameplayManager.HOSceneIdx, starIdx);
			float diff = Mathf.Abs (targetFill - starImages [starIdx].fillAmount);
			starImages [starIdx].DOFillAmount (targetFill, diff * 1f).OnComplete(() => {
				UpdateStars();
			});
			SoundManager.PlaySFX("title_animation");

			//show dialogue
			Singleton<Core>.Instance.dialogueManager.ShowDialogueIfMetRequirement(DialogueID.Mastery_Tutorial);
		}

		/// <summary>
		/// The lucky-drop chance starts at 55 and becomes 75 with quest 21, 100 with
		/// ToyRabbitsFoot, BiggerSocks or quest 7, and gains 15 with SheepToken, capped at 100. A
		/// locked quest 7 sets it to 0, but pending forced drops set it back to 100; with
		/// SheepToken alone it is 70, and a 1 to 100 roll up to 70 is lucky.
		/// </summary>
		public List<RegularData> GenerateDropItemHO (bool additionallyGenerated = false)
		{
			List<RegularData> regulars = new List<RegularData> ();
			int rand = UnityEngine.Random.Range (1, 101);
			int chance = 55;

			// Modify Drop Chance
			if (Singleton<Core>.Instance.questManager.IsActive(21)) {
				chance = 75;
			}
			if (Singleton<Core>.Instance.amuletsManager.IsAmuletActive(AmuletID.ToyRabbitsFoot) || Singleton<Core>.Instance.amuletsManager.IsAmuletActive(AmuletID.BiggerSocks))
				chance = 100;
			if (Singleton<Core>.Instance.questManager.IsActive(7)) {
				chance = 100;
			}
			if (Singleton<Core>.Instance.amuletsManager.IsAmuletActive(AmuletID.SheepToken))
				chance += 15;
			if (chance > 100)
				chance = 100;
			if (Singleton<Core>.Instance.questManager.IsLocked(7)) {
				chance = 0;
			}

			if (Singleton<Core>.Instance.hoGameplayManager.forceDropItems.Count > 0)
				chance = 100;
			bool luckyDrop;
			if (rand >= 1 && rand <= chance) {
				luckyDrop = true;
			} else {
				luckyDrop = false;
			}
			int starIdx = HOUtilities.GetSceneLevelStar (HOGameplayManager.HOSceneIdx, false);
			// Scene level 0 uses the first item-drop column and other levels the second; the list
			// is trimmed further down to match the chance list.
			var itemDropList = SaveManager.playerData.sceneCurrentLevel [HOGameplayManager.HOSceneIdx] == 0 ? Google2u.SceneInfo.Instance.Rows [HOGameplayManager.HOSceneIdx]._ItemDrop.DeepCopy() :  Google2u.SceneInfo.Instance.Rows [HOGameplayManager.HOSceneIdx]._ItemDrop2.DeepCopy();
			if (luckyDrop) {
				bool anyForceDrop = false;
				// Quest 21 in scene 0 forces a knife instead of any other lucky drop.
				if(Singleton<Core>.Instance.questManager.IsActive(21) && HOGameplayManager.HOSceneIdx == 0) {
					regulars.Add (Utilities.ParseRegular ("1 knife", ParseRegularFormat.NormalWithAmount).First());
					anyForceDrop = true;
				} else if (Singleton<Core>.Instance.hoGameplayManager.forceDropItems.Count > 0) {
					// Grants the first forced item this scene can drop at its current level and
					// removes it from the pending set; the break right after the removal ends the
					// enumeration of the changed collection.
					foreach(var itemName in Singleton<Core>.Instance.hoGameplayManager.forceDropItems)
					{
						if(HOUtilities.CanSceneDropThisItem(HOGameplayManager.HOSceneIdx, SaveManager.playerData.sceneCurrentLevel[HOGameplayManager.HOSceneIdx], itemName))
						{
							regulars.Add (Utilities.ParseRegular (itemName, ParseRegularFormat.Normal).First());
							Singleton<Core>.Instance.hoGameplayManager.forceDropItems.Remove(itemName);
							anyForceDrop = true;
							break;
						}
					}
				}
				if (!anyForceDrop) {
					// Per-item weights are adjusted in order: FourLeafClover adds 30 to weights
					// below 10, then weights at or below 20 gain the VIP drop gain times 100, e.g.
					// 0.05 adds 5. A weight of 8 with the clover becomes 38 and so skips the VIP
					// gain, and ToyRabbitsFoot zeroes every non-rare item.
					var chanceList = HOUtilities.GetSceneDropChance(HOGameplayManager.HOSceneIdx);
					int originListCount = chanceList.Count;
					for(int i = 0; i < chanceList.Count; i++)
					{
						if (Singleton<Core>.Instance.amuletsManager.IsAmuletActive(AmuletID.FourLeafClover) && chanceList [i] < 10)
							chanceList [i] += 30;
						if (chanceList[i] <= 20)
							chanceList[i] += Singleton<Core>.Instance.vipRewardManager.GetDropChanceGain() * 100;
						if (Singleton<Core>.Instance.amuletsManager.IsAmuletActive (AmuletID.ToyRabbitsFoot) && 
							Singleton<Core>.Instance.itemCollectionManager.GetItemRarity(Utilities.ParseEnum<ItemID>(Utilities.RemoveSpacesAndAposthropes(itemDropList[i]))) != ItemRarityID.Rare)
							chanceList [i] = 0;
					}
					// Cuts the item list to the chance list's length so names and weights line up
					// index by index for the weighted pick.
					itemDropList.RemoveRange(originListCount, itemDropList.Count - originListCount);
					regulars.Add (Utilities.ParseRegular (itemDropList.GetRandomElementWithChancesFromList (chanceList), ParseRegularFormat.Normal).First());
				}
			} else {
				// An unlucky roll gives a regular reward from the star-data table, where level 1
				// uses the row six further down for the same star index.
				int sceneStarDataIdx = starIdx;
				if (SaveManager.playerData.sceneCurrentLevel [HOGameplayManager.HOSceneIdx] == 1)
					sceneStarDataIdx += 6;
				regulars.Add(Utilities.ParseRegular(Utilities.GetRandomElementWithChancesFromList(SceneStarData.Instance.Rows[sceneStarDataIdx]._DropRegular,SceneStarData.Instance.Rows[sceneStarDataIdx]._DropRegularChance), ParseRegularFormat.NormalWithAmount).First());
			}

			if (!additionallyGenerated) { // shouldnt generate 2 kind of drops: scene and seasonal
                                          // Generate Cat Outfit Drop
				if (SaveManager.playerData.catOwned) {
					// Collects every unowned outfit piece for this scene and level, weighted 5, 3
					// or 2 by option index 1, 2 or 3.
					string hoSceneName = HOUtilities.GetHOSceneNameFromIdx (HOGameplayManager.HOSceneIdx).ToLower ();
					int[] randomSource = { 5, 3, 2 };
					List<string> dropItemNames = new List<string> ();
					List<int> dropItemChances = new List<int> ();
					foreach (var item in CatOutfit.Instance.Rows) {
						List<int> indexList = Enumerable.Range (0, item._Pieces.Count).Where(i => {
							string element = item._Pieces[i];
							int levelNumber = 0;
							// The piece's last character is its level number plus one; a non-digit
							// leaves levelNumber at 0.
							int.TryParse(element.ElementAt(element.Length-1).ToString(), out levelNumber);
							if (item._Pieces [i].Contains (hoSceneName) && levelNumber -1 == SaveManager.playerData.sceneCurrentLevel[HOGameplayManager.HOSceneIdx]) {
								return true;
							}
							return false;
						}).ToList ();

						foreach (var index in indexList) {
							// A set bit for the piece index in the category-option status marks it
							// as owned, so only unowned pieces are offered.
							if (!Utilities.TestBinaryIntValue (SaveManager.playerData.catCostumePieceStatus [item._CategoryIdx - 1] [item._OptionsIdx - 1], index)) {
								dropItemNames.Add (item._Type.ToLower () + " " + item._OptionsIdx + " " + index);
								dropItemChances.Add (randomSource [item._OptionsIdx - 1]);
							}
						}
					}
					if (dropItemNames.Count > 0) {
						// With weights 5 and 3, a roll of 7 passes 5 and stops at 8, picking the
						// second piece, while a roll of 20 ends at 8 with picked equal to Count
						// and drops nothing.
						int randomRoll = UnityEngine.Random.Range (1, 101);
						int picked = 0;
						// Walks cumulative weights against a 1 to 100 roll; if the weights sum
						// below the roll, picked ends at Count and nothing drops.
						for (int i = 0; i < randomRoll && picked < dropItemNames.Count; picked++) {
							i += dropItemChances [picked];

							if (i >= randomRoll) {
								break;
							}
						}
						if (picked < dropItemNames.Count)
							regulars.Add (Utilities.ParseRegular ("1 cat_item " + dropItemNames [picked], ParseRegularFormat.NormalWithAmount).First());
					}
				}

				if (SeasonalManager.shouldUseSeasonal && Singleton<Core>.Instance.seasonalHODropManager.isActive && SeasonalManager.isDropEvent) {
					// Int Range excludes the max, so with a max drop count of 6 Challenge gives 3
					// to 6 and other difficulties give 1 to 3.
					int amount = UnityEngine.Random.Range (HOGameplayManager.HODifficulty == GameDifficulty.Challenge ? 3 : 1,
						Singleton<Core>.Instance.seasonalHODropManager.maxDropCount - (HOGameplayManager.HODifficulty == GameDifficulty.Challenge ? -1 : 2));
					int seasonalChance = Singleton<Core>.Instance.seasonalHODropManager.dropChance;
					// Seasonal chance follows the same amulet rules as the item drop, and
					// BiggerSocks doubles the amount instead of rolling a second batch.
					if (Singleton<Core>.Instance.amuletsManager.IsAmuletActive (AmuletID.ToyRabbitsFoot) || Singleton<Core>.Instance.amuletsManager.IsAmuletActive(AmuletID.BiggerSocks))
						seasonalChance = 100;
					if (Singleton<Core>.Instance.amuletsManager.IsAmuletActive(AmuletID.SheepToken))
						seasonalChance += 15;
					if (seasonalChance > 100)
						seasonalChance = 100;
					if (Singleton<Core>.Instance.amuletsManager.IsAmuletActive(AmuletID.BiggerSocks))
					{
						amount *= 2;
					}
					if (UnityEngine.Random.Range (0, 100) < seasonalChance) {
						regulars.Add (Utilities.ParseRegular ($"{amount} seasonal item {Singleton<Core>.Instance.seasonalManager.seasonalItemNames[0]}", ParseRegularFormat.NormalWithAmount).First());

						// The statistic grows by one per drop event, whatever the item amount.
						Singleton<Core>.Instance.playfabManager.AddToStatistic (new List<string> (){"seasonalItemCount"}, new List<int> (){1});
					}
				}
			}
			return regulars;		
		}
		#endregion

		#region private function
		/// <summary>
		/// starIdx is how many images to refresh and typeIdx the just-earned star; at scene level 1
		/// both drop by five to map emerald stars onto the same five images. For example, level 1
		/// with 7 stars and no flag refreshes 3 images with typeIdx 2.
		/// </summary>
		public void UpdateStars ()
		{
			int starIdx = SaveManager.playerData.sceneCurrentStars[HOGameplayManager.HOSceneIdx] + 1;
			if(tweenLastStarScale)
				starIdx--;
			int typeIdx = starIdx - 1;
			if( tweenLastStarScale)
				starIdx++;
			if (SaveManager.playerData.sceneCurrentLevel [HOGameplayManager.HOSceneIdx] == 1) {
				starIdx -= 5;
				typeIdx -= 5;
			}
			if (starIdx > 5) {
                starIdx = 5;
			}
			for (int i = 0; i < starIdx; i++) {
				starImages [i].fillAmount = HOUtilities.GetStarFillAmount (HOGameplayManager.HOSceneIdx, i);
				if (HOUtilities.IsMasteredStar (HOGameplayManager.HOSceneIdx, i)) {
					starImages [i].sprite = Singleton<Core>.Instance.iconsAtlas [SaveManager.playerData.sceneCurrentLevel [HOGameplayManager.HOSceneIdx] == 0 ? "gold_star" : "emerald_star"];
					if (tweenLastStarScale && i == typeIdx) {
						starImages [i].transform.DOScale (Vector3.zero, 0.5f).From().SetEase (Ease.OutBack);
						tweenLastStarScale = false;
					}
				} else {
					starImages [i].sprite = Singleton<Core>.Instance.iconsAtlas [SaveManager.playerData.sceneCurrentLevel [HOGameplayManager.HOSceneIdx] == 0 ? "silver_star" : "silver_emerald_star"];
				}
				// The IsTweening check stops repeated calls from stacking a second endless pulse
				// on a star that is already full.
				if (Mathf.Approximately (starImages [i].fillAmount, 1) && !DOTween.IsTweening(starImages[i].transform)) {
					starImages [i].transform.DOScale (1.1f, 1f).SetLoops (-1, LoopType.Yoyo).SetEase (Ease.InSine);
					starImages [i].gameObject.GetComponent<_2dxFX_Shiny_Reflect> ().enabled = true;
				}
			}
		}

		/// <summary>
		/// Marks the bonus used before refreshing, so UpdateButtons hides the button without
		/// rolling again, and the summary is rebuilt with the special-offer line.
		/// </summary>
		void OnBonusGranted()
		{
			isBonusAvailable = false;
			Singleton<Core>.Instance.coinsManager.Add(Singleton<Core>.Instance.coinsManager.GetCoinsWithBonusApplied(data.specialOffer), true);
			UpdateButtons();
			UpdateSummaryText(true);
		}

		/// <summary>
		/// Only records that a mastery star was reached during this window.
		/// </summary>
		void MasterStarAchievedHandler (object sender, int sceneIdx, int masteryStarCount, int prevCount)
		{
			shareMasteryAchieved = true;
		}
		#endregion
	}
}
