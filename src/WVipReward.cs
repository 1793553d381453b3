/*
 * Pages through the VIP levels, showing each level's perks, its level-up rewards and the spending
 * still needed, and lets the player claim the current level. Start opens on the player's level
 * clamped into 0..maxPage and seeds the reward slot list. Refresh redraws everything for the
 * current page; it also runs on the manager's spending and level-up events, which OnEnable
 * subscribes and OnDisable drops. Claiming grants the rewards, raises the VIP level and moves to
 * the next page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WVipReward : MonoBehaviour 
{
    public TextMeshProUGUI vipLevelText;
    public TextMeshProUGUI spendingNeededText;
    public TextMeshProUGUI benefitText;
    public TextMeshProUGUI energyRateText;
    public TextMeshProUGUI expGainText;
    public TextMeshProUGUI maxEnergyText;
    public TextMeshProUGUI dropChanceText;
    public GameObject firstReward; 
    public Button shopNowButton;   
    public Button claimButton;     
    public TextMeshProUGUI claimButtonText;
    
    public Button leftButton;      // This should be invisible when page = 0
    public Button rightButton;     // This should be invisible when page = maxPage
    
    public GameObject perk3;
    public GameObject perk4;

	private int page;
    private int maxPage;

    /// <summary>
    /// Slot 0 is firstReward, added in Start; GetItemGO appends clones, and no slot is ever
    /// removed.
    /// </summary>
    public List<GameObject> itemControllers = new List<GameObject>(); // Reward item objects shown on the page

    private void OnEnable()
    {
        Core.Instance.vipRewardManager.OnSpendingAdded += Refresh;
        Core.Instance.vipRewardManager.OnVIPLevelIncreased += Refresh;
    }

    private void OnDisable()
    {
        // Skips unsubscribing while the app quits, so Core.Instance is not touched during
        // shutdown.
        if (Core.isQuitting)
        {
			return;
        }

        Core.Instance.vipRewardManager.OnSpendingAdded -= Refresh;
        Core.Instance.vipRewardManager.OnVIPLevelIncreased -= Refresh;
    }

    void Start()
    {
        // Pages are zero-based levels: 10 total levels give pages 0 to 9, and a saved VIP level of
        // 12 opens on page 9.
        maxPage = Core.Instance.vipRewardManager.GetTotalLevel() - 1;

        page = Core.Instance.vipRewardManager.GetVIPLevel();
        page = Mathf.Clamp(page, 0, maxPage); // Page must be between 0 & maxPage

        itemControllers.Add(firstReward);

        Refresh();
    }

    public void Refresh()
    {
        // Page button visibility
        leftButton.gameObject.SetActive(page > 0);
        rightButton.gameObject.SetActive(page < maxPage);

        // VIP level text
        vipLevelText.text = "VIP " + (SaveManager.playerData.vipLevel + 1);
        // Shows vipLevel as one-based, so a saved level 0 reads "VIP 1", and hides the label once
        // the level is maxed.
        vipLevelText.gameObject.SetActive(!Core.Instance.vipRewardManager.IsLevelMaxed());

        // Needed spending until next VIP level
        float totalSpendingForBeforeVIP = Core.Instance.vipRewardManager.GetSpendingNeeded(SaveManager.playerData.vipLevel - 1); 
        // The earlier threshold cancels out, so the result equals GetSpendingNeeded(vipLevel)
        // minus totalSpending. With thresholds of 10 and 30 at vipLevel 1 and 18 spent, 20 minus 8
        // leaves 12.
        float totalSpendingForCurVIP = Core.Instance.vipRewardManager.GetSpendingNeeded(SaveManager.playerData.vipLevel) - totalSpendingForBeforeVIP; 
        float playerSpendingForCurVIP = SaveManager.playerData.totalSpending - totalSpendingForBeforeVIP;
        float spendingNeededForCurVIP = totalSpendingForCurVIP - playerSpendingForCurVIP;
        // "N" formats in the current culture with group separators and two decimals, so 12 reads
        // "$ 12.00".
        spendingNeededText.text = Lean.Localization.LeanLocalization.GetTranslationText("vip_spending_needed").Replace("{0}", "$ " + spendingNeededForCurVIP.ToString("N"));
        // Hidden when the level is maxed or when spending already meets the threshold.
        spendingNeededText.gameObject.SetActive(!Core.Instance.vipRewardManager.IsLevelMaxed() && spendingNeededForCurVIP > 0);

        // VIP level page
        benefitText.text = Lean.Localization.LeanLocalization.GetTranslationText("vip_benefit").Replace("{0}", (page + 1).ToString());

        // Vip level page benefit
        float energyRate = Core.Instance.vipRewardManager.GetEnergyRate(page); // Level begin at 0
        energyRateText.text = Lean.Localization.LeanLocalization.GetTranslationText("vip_energy_recovery").Replace("{0}", energyRate.ToString());

        // The manager returns fractions, scaled to percent here, so 0.25 shows as 25.
        float expGain = Core.Instance.vipRewardManager.GetExpGain(page) * 100;
        expGainText.text = Lean.Localization.LeanLocalization.GetTranslationText("vip_exp_gain").Replace("{0}", expGain.ToString());

        float maxEnergy = Core.Instance.vipRewardManager.GetMaxEnergyGain(page) * 100;
        // A zero gain hides the whole perk row instead of showing 0; the drop chance row below
        // works the same way.
        if (maxEnergy > 0f)
        {
            maxEnergyText.text = Lean.Localization.LeanLocalization.GetTranslationText("vip_max_energy").Replace("{0}", maxEnergy.ToString());
            perk3.SetActive(true);
        }
        else
        {
            perk3.SetActive(false);
        }

        float dropChance = Core.Instance.vipRewardManager.GetDropChanceGain(page) * 100;
        if (dropChance > 0f)
        {
            dropChanceText.text = Lean.Localization.LeanLocalization.GetTranslationText("vip_drop_chance").Replace("{0}", dropChance.ToString());
            perk4.SetActive(true);
        }
        else
        {
            perk4.SetActive(false);
        }

        // VIP level up rewards
        List<string> regularDataText = Core.Instance.vipRewardManager.GetLvUpReward(page);
        // Each reward string is parsed, and only its first entry is shown, in a reused or newly
        // cloned slot.
        for (int i = 0; i < regularDataText.Count; i++)
        {
            GameObject rewardGo = GetItemGO(i);
            rewardGo.SetActive(true);
            
            Image icon = rewardGo.transform.Find("Icon").GetComponent<Image>();
            TextMeshProUGUI countText = rewardGo.transform.Find("Count Text").GetComponent<TextMeshProUGUI>();
            
            RegularData reward = Utilities.ParseRegular(regularDataText[i], ParseRegularFormat.NormalWithAmount)[0];
            icon.sprite = Core.Instance.iconsAtlas[reward.texture];
            icon.SetNativeSize();
            Utilities.FitImageIntoRect(icon, 65, 65);
            countText.text = "x" + reward.amount;
        }

        // Slots left over from a page with more rewards are hidden: going from 5 rewards to 3
        // hides slots 3 and 4.
        for (int i = regularDataText.Count; i < itemControllers.Count; i++)
        {
            itemControllers[i].SetActive(false);
        }

        // Claim / shop button
        if (page < SaveManager.playerData.vipLevel)
        {
            // Already claimed
            shopNowButton.gameObject.SetActive(false);
            claimButton.gameObject.SetActive(true);
            // Pages below vipLevel get the red sprite; OnButtonClick reads this sprite's name to
            // refuse a second claim.
            claimButton.image.sprite = Core.Instance.windowAtlas["btn_red"];
            claimButtonText.text = Lean.Localization.LeanLocalization.GetTranslationText("claimed");   
        }
        else if (page == SaveManager.playerData.vipLevel)
        {
            // Claimable

            if (Core.Instance.vipRewardManager.IsVIPClaimable())
            {
                // The current page offers the claim only when the manager says it is claimable;
                // otherwise it shows the shop button.
                shopNowButton.gameObject.SetActive(false);
                claimButton.gameObject.SetActive(true);
                claimButton.image.sprite = Core.Instance.windowAtlas["btn_yellow"];
                claimButtonText.text = Lean.Localization.LeanLocalization.GetTranslationText("claim");    
            }
            else
            {
                shopNowButton.gameObject.SetActive(true);
                claimButton.gameObject.SetActive(false);
            }
        }
        else
        {
            // Not reached yet, must spend more
            shopNowButton.gameObject.SetActive(true);
            claimButton.gameObject.SetActive(false);
        }
    }

    GameObject GetItemGO(int idx)
    {
        // Instantiate a new GO when the amount doesnt mee the requirement
        if (itemControllers.Count > idx)
        {
            return itemControllers[idx];
        }
        else
        {
            // Refresh asks for indexes in order from 0, so each miss appends exactly one clone at
            // the requested index.
            GameObject itemGo = Instantiate(firstReward, firstReward.transform.parent, false);
            itemControllers.Add(itemGo);
            return itemGo;
        }
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");

        switch (btnName)
        {
            case "close":
                Core.Instance.windowManager.CloseActiveWindow();
                break;
            case "shop_now":
                WShop wShop = Core.Instance.windowManager.GetWindowController<WShop>();

                // If a shop window is already open, it is switched to tab 1 and this window
                // closes; otherwise a new shop opens on tab 1, sub-tab 0.
                if (wShop != null)
                {
                    wShop.tabIdx = 1;
                    wShop.Refresh();
                    Core.Instance.windowManager.CloseActiveWindow();
                }
                else
                {
                    Core.Instance.windowManager.ShowWindow("LevelSelect/WShop", new WShopData() { tabIdx = 1, subTabIdx = 0});
                }
                break;
            case "left":
                // page is not clamped here; Refresh hides the left button at page 0 and the right
                // button at maxPage, which keeps page in range.
                page--;
                Refresh();
                break;
            case "right":
                page ++;
                Refresh();
                break;
            case "claim":
                // The claimed state is read from the sprite name, so the atlas sprite that Refresh
                // sets must be named "btn_red".
                if (claimButton.image.sprite.name == "btn_red") // Claimed
                {
                    return;
                }

                // Rewards come from the no-argument GetLvUpReward, not the page-indexed call that
                // Refresh displays, and every parsed entry of each string is added.
                List<string> regularDataText = Core.Instance.vipRewardManager.GetLvUpReward();

                for (int i = 0; i < regularDataText.Count; i++)
                {
                    List<RegularData> reward =
                        Utilities.ParseRegular(regularDataText[i], ParseRegularFormat.NormalWithAmount);

                    Utilities.AddRegular(reward, true);
                }

                Core.Instance.vipRewardManager.IncreaseVIPLevel(); 
                // After the level rises, the view moves on one page, clamped so the last level
                // stays on maxPage.
                page++;
                page = Mathf.Clamp(page, 0, maxPage);
                Refresh();

                break;
        }
    }
}
