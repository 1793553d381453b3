/*
 * Runs the level-up reward window. InitWithData keeps the reward list, builds one row per reward
 * and starts looping light and star tweens. The bonus button shows a rewarded ad, and the grant
 * event is subscribed only while the object is enabled. OnWindowClosed grants the kept rewards,
 * refills energy and stops the tweens, so InitWithData must run before the window closes.
 */
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Controller for the layout "Windows/LogMenu/WLevelUp".
/// </summary>
public class WLevelUp : MonoBehaviour
{
	#region Main
    public Transform lightTransform;
	public Image[] starGlowImages;
	public GameObject firstItem;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI descText;
	public Toggle shareToggle;
	public GameObject bonusButton;
	[HideInInspector] public GameObject expPanel;

	/// <summary>
	/// This is the same list object as data.rewards. The Max Energy entry inserted in InitWithData
	/// therefore lands in the caller's list too, and OnWindowClosed grants it along with the rest.
	/// </summary>
	List<RegularData> rewards;

	private void OnEnable() 
	{
		WrapperClass.OnRewardGranted += OnBonusGranted;
	}

	private void OnDisable() 
	{
		// While the application is quitting, the unsubscribe from WrapperClass is skipped.
		if (Core.isQuitting) return;
		WrapperClass.OnRewardGranted -= OnBonusGranted;
	}

	private void InitWithData(WLevelUpData data)
	{
		rewards = data.rewards;
		// Makes one full turn every 10 seconds at constant speed and loops until OnWindowClosed
		// kills it.
		lightTransform.DORotate(new Vector3(0, 0, -360), 10.0f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
		// The first two glows start at once and the rest start 0.5 s later. With 0.5 s yoyo fades,
		// the two groups pulse in opposite phase.
		for (int i = 0; i < starGlowImages.Length; i++) 
            starGlowImages[i].DOFade(0, 0.5f).SetEase(Ease.OutSine).SetLoops(-1, LoopType.Yoyo).SetDelay(i < 2 ? 0 : 0.5f);
        levelText.SetText(SaveManager.playerData.playerLevel.ToString());
        descText.SetText(LeanLocalization.GetTranslationText("reached_level").Replace("{0}", SaveManager.playerData.playerLevel.ToString()) + "\n" + LeanLocalization.GetTranslationText("your_reward"));
		
		// Create possible groups and stuffs
		rewards.Insert(0, new RegularData{type=RegularType.MaxEnergy, amount=10, name="Max Energy", texture="energy"});
		// The inserted Max Energy entry sits at index 0, so it reuses firstItem, and every later
		// index clones firstItem under the same parent. Three rewards give four rows: firstItem
		// plus three clones.
		GameObject[] regularGO = new GameObject[rewards.Count];
		for (int i = 0; i < rewards.Count; i++)
		{
			GameObject go;
			if (i > 0) go = Instantiate(firstItem, firstItem.transform.parent);
			else go = firstItem;
			regularGO[i] = go;
			Image image = regularGO[i].transform.Find("Image").GetComponent<Image>();
			TextMeshProUGUI countText = regularGO[i].transform.Find("Count").GetComponent<TextMeshProUGUI>();
			image.sprite = Core.Instance.iconsAtlas[rewards[i].texture];
			image.SetNativeSize();
			Utilities.FitImageIntoRect(image, 70, 70);

			// The Max Energy row reads as the translated "max" followed by " +10"; other rows read
			// like "x3".
			if (rewards[i].type == RegularType.MaxEnergy)
				countText.SetText(LeanLocalization.GetTranslationText("max") + " +" + rewards[i].amount);
			else countText.SetText("x" + rewards[i].amount);
		}
		
		// The button is visible only if the ad is ready when the window opens, and OnBonusGranted
		// hides it after a grant.
		bonusButton.SetActive(WrapperClass.IsAdReady(AdsID.SuccessLevelUp));

		Core.Instance.SetUnblockableObject(this.gameObject);

		SoundManager.PlaySFX("level_up");
	}

	private void OnWindowOpened() {
        // Prevent other windows from appearing without closing this
		Core.Instance.SetUnblockableObject(this.gameObject);
	}

	public void OnButtonClick(string btnName)
	{	
		SoundManager.PlaySFX("button_click");
		switch (btnName) {
			case "close":
			case "ok":
				Core.Instance.windowManager.CloseActiveWindow();
				break;
			case "bonus":
				if (Debug.isDebugBuild) {Debug.Log("free gem!");}
				WrapperClass.ShowAd(AdsID.SuccessLevelUp);
				break;
		}
	}
	#endregion
		
    #region LayoutCallbacks
    private void OnWindowClosed()
    {
		Core.Instance.RemoveUnblockableObject(this.gameObject);
        // Reset exp panel
		if (expPanel != null) expPanel.GetComponent<ExperiencePanelController>().UpdateValue();
		// Kill dotweens
		DOTween.Kill(lightTransform);
		for (int i = 0; i < starGlowImages.Length; i++)
            DOTween.Kill(starGlowImages[i]);
		// Give regulars (if any)
		Utilities.AddRegular(rewards, true);
        // Fully restore energy
        Core.Instance.energyManager.Add(Core.Instance.energyManager.GetMaxValue(), true);
		// The unlock recheck runs only when the active scene is LevelSelectScene, where the
		// GameController-tagged object is looked up for its LevelSelectSceneController.
		if (SceneManager.GetActiveScene().name == "LevelSelectScene") {
            GameObject.FindGameObjectWithTag("GameController").GetComponent<LevelSelectSceneController>().CheckForSceneUnlock();
        }
    }

	private void OnBonusGranted() {
		bonusButton.SetActive(false);
		int gemReward = 3;
		// The 3 gems are added inside the callback handed to ShowInfo, not directly here.
		Core.Instance.windowManager.ShowInfo(LeanLocalization.GetTranslationText("you_have_been_rewarded").Replace("{0}", gemReward + " " + Utilities.GetIcon("gem")), null, true, ()=>{Core.Instance.gemsManager.Add(gemReward, true); });
	}
    #endregion
}
