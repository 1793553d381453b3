/*
 * Drives a shop window with two tabs: tab 0 lists booster rows and tab 1 lists in-app purchase
 * rows, each split into named sub-tabs. Start adds promo and seasonal-event sub-tabs and their
 * rows to shared static tables, and only when the promo window or an event is active. Every
 * Refresh runs the RefreshCor coroutine. It restyles the tab and sub-tab buttons, keeps a promo
 * countdown going, and fills a pool of item GameObjects with the rows whose _Type matches the
 * chosen sub-tab name. Discounts and stickers are looked up by tab, sub-tab and item position.
 * InitWithData must supply the data before the IAP tab or a hard refresh reads it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Google2u;
using Lean.Localization;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;

public class WShop : MonoBehaviour
{
	public List<GameObject> tabs;
	public List<GameObject> subTabs;
	/// <summary>
	/// Pool of item GameObjects that grows on demand. Slots past the current row count are
	/// deactivated, not destroyed.
	/// </summary>
	public List<GameObject> itemControllers = new List<GameObject>();
	public GameObject freeGemButton;
	public GameObject coinsPanel;
	public GameObject gemsPanel;
	public Transform itemsContainer;
	public ScrollRect scrollRect;

	public GameObject mostPopularTag;
	public GameObject bestValueTag;

	public TextMeshProUGUI vipLevelText;
	public Button btnClaim;

	/// <summary>
	/// Sub-tab names per tab, indexed by tabIdx. Each name is also the _Type value used to filter
	/// rows. Being static, it keeps the inserted "promo" and "event" names across window instances.
	/// </summary>
	public static List<List<string>> subTabNames = new List<List<string>>()
	{
		new List<string>(){"helper", "consumable", "booster", "crate" },
		new List<string>(){"special", "money", "gem", "item" }
	};

	public static DateTime discountStartDate = new DateTime(2018, 6, 30);
	public static DateTime discountEndDate = new DateTime(2018, 7, 7);

	public static string promoStartDateString = "2019-11-29T00:00:00.000Z";
	public static string promoEndDateString = "2019-11-29T23:59:59.000Z";
	public static string promoEventName = "Black Friday";

	/// <summary>
	/// Compared with DateTime.UtcNow in Start to set hasPromo, and used by UpdateView to compute
	/// the remaining time.
	/// </summary>
	public static DateTime promoStartDate;
	public static DateTime promoEndDate;
	public static bool hasPromo;

	private WShopData data;

	//0-1|0.25->0 tab 1 subtab idx 25% item
	public static string[] discountTab = new string[]
	{
	};

	/// <summary>
	/// Entries are parsed by GetStickerText as "tab-subTab-index|text". For example, "1-2-0|New"
	/// gives sticker "New" to the first item of sub-tab 2 on tab 1.
	/// </summary>
	public static string[] stickerTab = new string[]
	{
	};

	private GameObject promoTimeDuration;

	//Event Shop
	[SerializeField]
	public static List<BoosterDataRow> eventBooster = new List<BoosterDataRow>();
	/// <summary>
	/// Keyed by the seasonal ID that Core.Instance.seasonalManager.currentSeasonalID reports. Start
	/// appends only the list whose key matches, and only when it is non-empty.
	/// </summary>
	public static Dictionary<string, List<IAPDataRow>> eventIAP = new Dictionary<string, List<IAPDataRow>>()
	{
		{
			"Christmas", new List<IAPDataRow>
			{
				new IAPDataRow(string.Empty,"24_hr_2x_material","Consumable","Materials Pack","double materials +1440","2.99","0","not_in_cooldown:DoubleMaterials",string.Empty, "event", "Material x2 for 24h"),
				new IAPDataRow(string.Empty,"double_minigames","Consumable","Winner Pack","double minigame reward +1440","3.99","0","not_in_cooldown:DoubleMaterials|not_in_cooldown:DoubleMinigameReward",string.Empty, "event", "Reward x2 from Every Minigames for 24h"),
				new IAPDataRow(string.Empty,"gift_box","Consumable","Gift Box","money +2500|gem +25|silver chest +1","2.99","0",string.Empty,string.Empty, "event", "<sprite name=\"money\">+2,500 <sprite name=\"gem\">+25 <sprite name=\"silver_chest\">+1"),
				new IAPDataRow(string.Empty,"surprise_gift","Consumable","Surprise Gift","money +12500|gem +125|gold chest +1","9.99","0",string.Empty,string.Empty, "event", "<sprite name=\"money\">+12,500 <sprite name=\"gem\">+125 <sprite name=\"gold_chest\">+1"),
				new IAPDataRow(string.Empty,"early_celebration","Consumable","Early Celebration","money +30000|gem +300|platinum chest +1|rory's sandwich +1","19.99","0",string.Empty,string.Empty, "event", "<sprite name=\"money\">+30,000 <sprite name=\"gem\">+300 <sprite name=\"platinum_chest\">+1 <sprite name=\"rory's_sandwich\">+1"),
				new IAPDataRow(string.Empty,"xmas_pack_1","Consumable","Wish Upon The Star","money +70000|gem +700|platinum chest +3|rory's sandwich +3","39.99","0",string.Empty,string.Empty, "event", "<sprite name=\"money\">+70,000 <sprite name=\"gem\">+700 <sprite name=\"platinum_chest\">+3 <sprite name=\"rory's_sandwich\">+3")
			}
		},
		{
			"NewYear", new List<IAPDataRow>
			{
				new IAPDataRow(string.Empty,"double_exp","Consumable","Double Exp","double exp +1440","0.99","0","not_in_cooldown:DoubleExp",string.Empty, "event", "Exp x2 for 24h"),
				new IAPDataRow(string.Empty,"double_money","Consumable","Double Money","double money +1440","0.99","0","not_in_cooldown:DoubleMoney",string.Empty, "event", "Money x2 for 24h"),
				new IAPDataRow(string.Empty,"big_catch","Consumable","Big Catch","7 daily platinum chest +2","34.99","0",string.Empty,string.Empty, "event", "Receive 2 platinum chests for a week")
			}
		}
	};


	//Promo Market
	public static List<IAPDataRow> promoIAP = new List<IAPDataRow>
	{
		new IAPDataRow(string.Empty,"double_exp","Consumable","Double Exp","double exp +1440","0.99","0","not_in_cooldown:DoubleExp",string.Empty, "promo", "Exp x2 for 24h"),
		new IAPDataRow(string.Empty,"big_catch","Consumable","Big Catch","7 daily platinum chest +2","34.99","0",string.Empty,string.Empty, "promo", "Receive 2 platinum chests for a week"),
		new IAPDataRow(string.Empty,"double_minigames","Consumable","Winner Pack","double minigame reward +1440","3.99","0","not_in_cooldown:DoubleMaterials|not_in_cooldown:DoubleMinigameReward",string.Empty, "promo", "Reward x2 from Every Minigames for 24h")
	};

	/// <summary>
	/// Registers the coin and gem panels and hides the free-gem button unless an ad is ready and
	/// free gems are still available. It then merges promo and event content into the shared
	/// tables. Every insert is guarded, so running Start again adds neither a duplicate name nor
	/// duplicate rows.
	/// </summary>
	private void Start()
    {
		Core.Instance.coinsManager.SetPanel(coinsPanel);
		Core.Instance.gemsManager.SetPanel(gemsPanel);

		if(!WrapperClass.IsAdReady(AdsID.Helper) || !LevelSelectSceneController.isFreeGemsAvailable)
		{
			freeGemButton.SetActive(false);
		}

		if (DateTime.UtcNow >= promoStartDate && DateTime.UtcNow <= promoEndDate)
		{
			hasPromo = true;

			if (promoIAP != null && promoIAP.Count > 0)
			{
				if (!subTabNames[1].Contains("promo"))
				{
					subTabNames[1].Insert(0, "promo");
				}

				// The first promo row stands in for the whole list. If it is already present, the
				// list was added earlier and AddRange is skipped.
				if (!IAPData.Instance.Rows.Contains(promoIAP[0]))
				{
					IAPData.Instance.Rows.AddRange(promoIAP);
				}
			}
		}
		else
		{
			hasPromo = false;
		}

		if (SeasonalManager.HasEvent)
		{
			if (eventBooster != null && eventBooster.Count > 0)
			{
				if (!subTabNames[0].Contains("event"))
				{
					subTabNames[0].Insert(0, "event");
				}

				if (!BoosterData.Instance.Rows.Contains(eventBooster[0]))
				{
					BoosterData.Instance.Rows.AddRange(eventBooster);
				}
			}

			if (eventIAP.ContainsKey(Core.Instance.seasonalManager.currentSeasonalID) && eventIAP[Core.Instance.seasonalManager.currentSeasonalID].Count > 0)
			{
				if (!subTabNames[1].Contains("event"))
				{
					// Keeps the order of tab 1 as promo, event, then the regular names. With promo
					// present, "event" goes to index 1; without it, "event" goes to index 0.
					if (subTabNames[1].Contains("promo"))
					{
						subTabNames[1].Insert(1, "event");
					}
					else
					{
						subTabNames[1].Insert(0, "event");
					}
				}

				if (!IAPData.Instance.Rows.Contains(eventIAP[Core.Instance.seasonalManager.currentSeasonalID][0]))
				{
					IAPData.Instance.Rows.AddRange(eventIAP[Core.Instance.seasonalManager.currentSeasonalID]);
				}
			}
		}
    }

	private void OnEnable()
	{
        Core.Instance.coinsManager.OnValueUpdated += Refresh;
        Core.Instance.gemsManager.OnValueUpdated += Refresh;

        Core.Instance.vipRewardManager.OnSpendingAdded += Refresh;
        Core.Instance.vipRewardManager.OnVIPLevelIncreased += Refresh;

        WrapperClass.OnRewardGranted += OnFreeGemsGranted;
    }

	private void OnDisable()
	{
		// When the app is quitting, unsubscription is skipped and the handlers are left attached.
		if (Core.isQuitting)
			return;

        Core.Instance.coinsManager.OnValueUpdated -= Refresh;
        Core.Instance.gemsManager.OnValueUpdated -= Refresh;

        Core.Instance.vipRewardManager.OnSpendingAdded -= Refresh;
        Core.Instance.vipRewardManager.OnVIPLevelIncreased -= Refresh;

        WrapperClass.OnRewardGranted -= OnFreeGemsGranted;
    }

	private void OnWindowOpened()
	{
		Refresh(false);
	}

	private void OnWindowReactivated()
	{
		Refresh();
	}

	private void OnWindowDeactivated()
	{
		
	}

	

	/// <summary>
	/// Takes the starting tab and sub-tab from the data. It raises iapMultiplier to at least 1, so
	/// a 0 or negative value becomes 1. The data is kept for the IAP multiplier and for the scroll
	/// position restored on a hard refresh.
	/// </summary>
	void InitWithData(WShopData data)
	{
		tabIdx = data.tabIdx;
		subTabIdx = data.subTabIdx;
		if (data.iapMultiplier < 1)
		{
			data.iapMultiplier = 1;
		}
		this.data = data;
	}

	public void Refresh()
	{
		Refresh(true);
	}

	/// <summary>
	/// Starts the coroutine by its string name, so renaming RefreshCor breaks this call without a
	/// compile error. A soft refresh keeps each booster's buy count. A hard refresh (false) resets
	/// it to 1 and restores the saved scroll position.
	/// </summary>
	public void Refresh(bool softRefresh = true)
	{
		StartCoroutine("RefreshCor", softRefresh);
	}

	/// <summary>
	/// Uses local time and an end date that is excluded. Every overload below first checks this
	/// window, so outside it they return false without parsing.
	/// </summary>
	public static bool HasDiscount()
	{
		return DateTime.Now >= discountStartDate && DateTime.Now < discountEndDate;
	}

	/// <summary>
	/// Reads only the text before the first '-' of each entry as the tab number. With an empty
	/// discountTab, the method returns false.
	/// </summary>
	public static bool HasDiscount(int tab)
	{
		if (!HasDiscount())
			return false;
		for (int i = 0; i < discountTab.Length; i++)
		{
			int x = int.Parse(discountTab[i].Split(new char[] { '-' })[0]);
			if (x == tab)
			{
				return true;
			}
		}
		return false;
	}

	public static bool HasDiscount(int tab,int subTab)
	{
		if (!HasDiscount())
			return false;
		for (int i = 0; i < discountTab.Length; i++)
		{
			string[] x = discountTab[i].Split(new char[] { '|' });
			x = x[0].Split(new char[] { '-' });

			int a = int.Parse(x[0]);
			int b = int.Parse(x[1]);

			if (a == tab && b == subTab)
			{
				return true;
			}
		}
		return false;
	}

	public static bool HasDiscount(int tab, int subTab, int idx)
	{
		if (!HasDiscount())
			return false;
		for (int i = 0; i < discountTab.Length; i++)
		{
			string[] x = discountTab[i].Split(new char[] { '|' });
			x = x[0].Split(new char[] { '-' });

			int a = int.Parse(x[0]);
			int b = int.Parse(x[1]);
			int c = int.Parse(x[2]);

			if (a == tab && b == subTab && c == idx)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Entries have the form "tab-subTab-index|fraction". For example, "1-2-0|0.25" gives a=1, b=2,
	/// c=0 and y=0.25. The method returns the first match, or 0 if none matches. It does not check
	/// the date window itself; callers check HasDiscount first.
	/// </summary>
	float GetDiscountAmount(int tabIdx,int subTabIdx,int idx)
	{
		for (int i = 0; i < discountTab.Length; i++)
		{
			string[] x = discountTab[i].Split(new char[] { '|' });
			float y = float.Parse(x[1]);
			x = x[0].Split(new char[] { '-' });
			int a = int.Parse(x[0]);
			int b = int.Parse(x[1]);
			int c = int.Parse(x[2]);

			if (tabIdx == a && subTabIdx == b && idx == c)
			{
				return y;
			}
		}
		return 0;
	}

	/// <summary>
	/// Returns null when no entry matches, and that null is assigned to controller.stickerText.
	/// </summary>
	string GetStickerText(int tabIdx,int subTabIdx,int idx)
	{
		for (int i = 0; i < stickerTab.Length; i++)
		{
			string[] x = stickerTab[i].Split(new char[] { '|' });
			string stickerText = x[1];
			x = x[0].Split(new char[] { '-' });
			int a = int.Parse(x[0]);
			int b = int.Parse(x[1]);
			int c = int.Parse(x[2]);

			if (tabIdx == a && subTabIdx == b && idx == c)
			{
				return stickerText;
			}

		}
		return null;
	}

	/// <summary>
	/// True once any booster row has _Type "event", which happens after Start has appended
	/// eventBooster.
	/// </summary>
	public static bool HasEventShop()
	{
		for (int i = 0; i < BoosterData.Instance.Rows.Count; i++)
		{
			if (BoosterData.Instance.Rows[i]._Type == "event")
				return true;
		}

		return false;
	}

	public static bool HasEventMarket()
	{
		for (int i = 0; i < IAPData.Instance.Rows.Count; i++)
		{
			if (IAPData.Instance.Rows[i]._Type == "event")
				return true;
		}

		return false;
	}

	public static bool HasPromoMarket()
	{
		for (int i = 0; i < IAPData.Instance.Rows.Count; i++)
		{
			if (IAPData.Instance.Rows[i]._Type == "promo")
				return true;
		}

		return false;
	}

	/// <summary>
	/// Runs in this order: the VIP header, the tab styling, the sub-tab buttons, the promo
	/// countdown, the item rows, and the hiding of unused pool slots. Scroll restore waits one
	/// frame and runs only on a hard refresh.
	/// </summary>
	IEnumerator RefreshCor(bool softRefresh = true)
	{
		vipLevelText.text = SaveManager.playerData.vipLevel.ToString();

		if (Core.Instance.vipRewardManager.IsVIPClaimable())
		{
			btnClaim.gameObject.SetActive(true);
		}
		else
		{
			btnClaim.gameObject.SetActive(false);
		}

		for (int i = 0; i < tabs.Count; i++)
		{
			Image bg = tabs[i].transform.Find("tabBackground").GetComponent<Image>();
			RectTransform rectTransform = bg.GetComponent<RectTransform>();

			if (tabIdx == i)
			{
				bg.sprite = Core.Instance.windowAtlas["bg_plain"];
				// The selected tab's background is raised by setting its top offset to 3 instead
				// of 0.
				rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x,3);
			}
			else
			{
				bg.sprite = Core.Instance.windowAtlas["bg_brown"];
				rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, 0);
			}
		}

		for (int i = 0; i < subTabNames[tabIdx].Count; i++)
		{
			// If there are more names than sub-tab objects, the pool is grown by cloning
			// subTabs[0].
			GameObject go = GetSubTabItemGO(i);
			RectTransform rectTransform = go.GetComponent<RectTransform>();
			Image bg = go.GetComponent<Image>();
			Button btn = go.GetComponent<Button>();
			TextMeshProUGUI text = go.transform.Find("text").GetComponent<TextMeshProUGUI>();
			Utilities.RemoveShimmerEffect(go);
			NotificationController n = go.transform.Find("Notification Image").GetComponent<NotificationController>();

			if(Utilities.ToTitleCase(subTabNames[tabIdx][i]) == "Event")
			{
				text.text = "Event";
				Utilities.AddShimmerEffect(go);

				if (tabIdx == 0)
				{
					// The notification ID comes from the title-cased name plus a suffix. For
					// example, "event" on tab 0 becomes "EventShop". Enum.Parse throws if
					// NotificationsID has no such member.
					n.notificationID = (NotificationsID)Enum.Parse(typeof(NotificationsID), Utilities.ToTitleCase(subTabNames[tabIdx][i]) + "Shop");
				}
				else
				{
					n.notificationID = (NotificationsID)Enum.Parse(typeof(NotificationsID), Utilities.ToTitleCase(subTabNames[tabIdx][i]) + "Market");
				}
			}
			else if (Utilities.ToTitleCase(subTabNames[tabIdx][i]) == "Promo")
			{

				text.text = promoEventName;
				Utilities.AddShimmerEffect(go);

				if (tabIdx == 1)
				{
					n.notificationID = (NotificationsID)Enum.Parse(typeof(NotificationsID), Utilities.ToTitleCase(subTabNames[tabIdx][i]) + "Market");
				}
			}
			else if (SeasonalManager.doubleMoneyIAP && Utilities.ToTitleCase(subTabNames[tabIdx][i]) == "Money" || SeasonalManager.doubleGemIAP && Utilities.ToTitleCase(subTabNames[tabIdx][i]) == "Gem")
			{
				text.text = Utilities.ToTitleCase(subTabNames[tabIdx][i]);
				Utilities.AddShimmerEffect(go);

				if (tabIdx == 1)
				{
					n.notificationID = (NotificationsID)Enum.Parse(typeof(NotificationsID), Utilities.ToTitleCase(subTabNames[tabIdx][i]));
				}
			}
			else
			{
				text.text = Utilities.ToTitleCase(subTabNames[tabIdx][i]);
				n.notificationID = (NotificationsID)Enum.Parse(typeof(NotificationsID), Utilities.ToTitleCase(subTabNames[tabIdx][i]));
			}

			n.RefreshNotification();

			// The selected sub-tab is 220 wide and the others are 200. Glowing sub-tabs (promo,
			// event, doubled money or gem) keep the glow sprite whether or not they are selected.
			// Only plain ones switch between btn_shop and btn_shop_down.
			if(subTabIdx == i)
			{
				rectTransform.sizeDelta = new Vector2(220,50);
				if (Utilities.ToTitleCase(subTabNames[tabIdx][i]) == "Promo")
				{
					bg.sprite = Core.Instance.windowAtlas["btn_shop_glow"];
				}
				else if (Utilities.ToTitleCase(subTabNames[tabIdx][i]) == "Event")
				{
					bg.sprite = Core.Instance.windowAtlas["btn_shop_glow"];
				}
				else if (SeasonalManager.doubleMoneyIAP && Utilities.ToTitleCase(subTabNames[tabIdx][i]) == "Money" || SeasonalManager.doubleGemIAP && Utilities.ToTitleCase(subTabNames[tabIdx][i]) == "Gem")
				{
					bg.sprite = Core.Instance.windowAtlas["btn_shop_glow"];
				}
				else
				{
					bg.sprite = Core.Instance.windowAtlas["btn_shop"];
				}
			}
			else
			{
				rectTransform.sizeDelta = new Vector2(200,50);
				if (Utilities.ToTitleCase(subTabNames[tabIdx][i]) == "Promo")
				{
					bg.sprite = Core.Instance.windowAtlas["btn_shop_glow"];
				}
				else if (Utilities.ToTitleCase(subTabNames[tabIdx][i]) == "Event")
				{
					bg.sprite = Core.Instance.windowAtlas["btn_shop_glow"];
				}
				else if (SeasonalManager.doubleMoneyIAP && Utilities.ToTitleCase(subTabNames[tabIdx][i]) == "Money" || SeasonalManager.doubleGemIAP && Utilities.ToTitleCase(subTabNames[tabIdx][i]) == "Gem")
				{
					bg.sprite = Core.Instance.windowAtlas["btn_shop_glow"];
				}
				else
				{
					bg.sprite = Core.Instance.windowAtlas["btn_shop_down"];
				}
			}

			// Listeners are cleared first because the same buttons are reused on every refresh and
			// would otherwise stack. The copy to idx gives each closure its own index instead of
			// the shared loop variable.
			btn.onClick.RemoveAllListeners();
			int idx = i;
			btn.onClick.AddListener(() => { ClickedSubTab(idx); });
			subTabs[i].SetActive(true);

		}

		int promoTimeTabIndex = 0;
		// Hides the sub-tabs past the named ones; the promo countdown goes on the "promo" sub-tab
		// (inserted at 0).
		for (int i = subTabNames[tabIdx].Count; i < subTabs.Count; i++)
		{
			if(tabIdx == 1 && subTabNames[tabIdx].Contains("promo"))
			{
				promoTimeTabIndex = subTabNames[tabIdx].IndexOf("promo");
			}

			subTabs[i].SetActive(false);
		}

		// The old countdown is destroyed and its repeating UpdateView cancelled before any new one
		// starts. This leaves at most one countdown and one timer at a time.
		Destroy(promoTimeDuration);
		CancelInvoke(nameof(UpdateView));
		if (tabIdx == 1 && hasPromo)
		{
			promoTimeDuration = Instantiate(Resources.Load<GameObject>("Seasonal/PromoTimeLeft"), subTabs[promoTimeTabIndex].transform);
			InvokeRepeating(nameof(UpdateView), 0, 1f);
		}

		mostPopularTag.SetActive(false);
		bestValueTag.SetActive(false);

		// Special-window overlays from the previous refresh are destroyed before items are
		// rebuilt; specialWindows has 10 slots, so more than 10 event IAP rows with the special window would
		// overflow it.
		for (int i = 0; i < specialWindows.Length; i++)
		{
			if(specialWindows[i] != null)
			{
				Destroy(specialWindows[i]);
			}
		}

		int dataLen = 0;
		if (tabIdx == 0)
		{
			// Rows are chosen by _Type matching the sub-tab name. For example, sub-tab "booster"
			// shows the rows whose _Type is "booster". The index i into this filtered list is the
			// item index used for discount and sticker lookups.
			List<BoosterDataRow> boosterRows = BoosterData.Instance.Rows.Where(data => data._Type == subTabNames[tabIdx][subTabIdx]).ToList();
			for (int i = 0; i < boosterRows.Count; i++)
			{
				GameObject itemGO = GetShopItemGO(i);
				itemGO.SetActive(true);

				ShopItemController controller = itemGO.GetComponent<ShopItemController>();
				controller.wShop = this;

				if (HasDiscount(tabIdx, subTabIdx, i))
				{
					controller.discountPercentage = GetDiscountAmount(tabIdx, subTabIdx, i);
				}
				else
				{
					controller.discountPercentage = 0;
				}

				controller.stickerText = GetStickerText(tabIdx, subTabIdx, i);

				// A soft refresh passes the controller's existing buyCount back in; a hard refresh
				// resets it to 1.
				if (softRefresh)
				{
					controller.Init(boosterRows[i], controller.buyCount);
				}
				else
				{
					controller.Init(boosterRows[i], 1);
				}
			}
			dataLen = boosterRows.Count;
		}
		else if (tabIdx == 1)
		{
			List<IAPDataRow> iapRows = IAPData.Instance.Rows.Where(data => data._Type == subTabNames[tabIdx][subTabIdx]).ToList();
			for (int i = 0; i < iapRows.Count; i++)
			{
				GameObject itemGO = GetShopItemGO(i);
				itemGO.SetActive(true);

				ShopItemController controller = itemGO.GetComponent<ShopItemController>();
				controller.wShop = this;

				if (Utilities.ToTitleCase(subTabNames[tabIdx][subTabIdx]) == "Event" && SeasonalManager.isUsingSpecialWindow)
				{
					specialWindows[i] = Instantiate(specialWindowPf, controller.transform.Find("Item Image BG").transform);
				}

				if (HasDiscount(tabIdx, subTabIdx, i))
				{
					controller.discountPercentage = GetDiscountAmount(tabIdx, subTabIdx, i);
				}
				else
				{
					controller.discountPercentage = 0;
				}

				controller.stickerText = GetStickerText(tabIdx, subTabIdx, i);

				//Double amount of coins and gems for certain holidays
				if (SeasonalManager.doubleMoneyIAP && iapRows[i]._Type.Contains("money") || SeasonalManager.doubleGemIAP && iapRows[i]._Type.Contains("gem"))
				{
					controller.Init(iapRows[i], this.data.iapMultiplier * 2);
				}
				else
				{
					controller.Init(iapRows[i], this.data.iapMultiplier);
				}
			}
			dataLen = iapRows.Count;

			// The analytics event is sent at most once per component instance; the flag is never
			// reset here.
			if (!inAppShopViewedSent)
			{
				UnityEngine.Analytics.Analytics.CustomEvent("InApp Shop Viewed");
				inAppShopViewedSent = true;
			}
		}

		for (int i = dataLen; i < itemControllers.Count; i++)
		{
			itemControllers[i].SetActive(false);
		}

		yield return null;

		// Runs after the one-frame yield, so the items are already activated. The saved position
		// is applied once and then zeroed, so later hard refreshes start from 0.
		if (!softRefresh)
		{
			scrollRect.horizontalNormalizedPosition = this.data.scrollPosition;
			this.data.scrollPosition = 0;
			Core.Instance.dialogueManager.DialogueEvent.Invoke("shop_refresh_complete");
		}

		yield break;
	}

	/// <summary>
	/// Called every second by InvokeRepeating while tab 1 shows a promo. The remaining time is
	/// promoEndDate minus DateTime.UtcNow.
	/// </summary>
	public void UpdateView()
	{
		string cooldownText = Core.Instance.cooldownManager.GetCooldownTextFromTimeLeft(promoEndDate.Subtract(DateTime.UtcNow));

		// A negative remaining time is taken as the promo having ended: hasPromo is cleared, and the
		// refresh it triggers removes the countdown.
		if (cooldownText.Contains("-"))
		{
			hasPromo = false;
			Refresh();
		}
		else
		{
			promoTimeDuration.GetComponent<TextMeshProUGUI>().text = cooldownText;
		}
	}

	/// <summary>
	/// Callers request indexes in order from 0. So when the pool is short by one, Add places the
	/// new item exactly at idx.
	/// </summary>
	GameObject GetShopItemGO(int idx)
	{
		if (itemControllers.Count > idx)
		{
			return itemControllers[idx];
		}
		else
		{
			GameObject newGO = Instantiate(shopItemPf, itemsContainer, false);
			itemControllers.Add(newGO);
			return newGO;
		}
	}

	GameObject GetSubTabItemGO(int idx)
	{
		if (subTabs.Count > idx)
		{
			return subTabs[idx];
		}
		else
		{
			GameObject newGO = Instantiate(subTabs[0], subTabs[0].transform.parent, false);
			newGO.name = "Sub Tab " + (idx+1);
			subTabs.Add(newGO);
			return newGO;
		}
	}

	/// <summary>
	/// "vip" works as a toggle. If a WVipReward controller exists, the active window is closed;
	/// otherwise the VIP window is shown.
	/// </summary>
	public void OnButtonClick(string btnName)
	{
		SoundManager.PlaySFX("button_click",false);

		switch (btnName)
		{
			case "close":
				Core.Instance.windowManager.CloseActiveWindow();
				break;
			case "free_gem":
				if (Debug.isDebugBuild)
				{
					Debug.Log("free gem!");
				}

				WrapperClass.ShowAd(AdsID.Helper);
				break;
			case "vip":
				if (Core.Instance.windowManager.GetWindowController<WVipReward>() != null)
				{
					Core.Instance.windowManager.CloseActiveWindow();
				}
				else
				{
					Core.Instance.vipRewardManager.ShowWindow();
				}
				break;
		}
	}

	public int tabIdx;
	public int subTabIdx;

	/// <summary>
	/// The sub-tab resets to 0 because the sub-tab index must be valid for the new tab's list in
	/// subTabNames. The hard refresh also resets buy counts and scroll.
	/// </summary>
	public void ClickedTab(int idx)
	{
		SoundManager.PlaySFX("button_click",false);
		tabIdx = idx;
		subTabIdx = 0;
		Refresh(false);
		Core.Instance.dialogueManager.DialogueEvent.Invoke("clicked_tab");
	}

	public void ClickedSubTab(int idx)
	{
		SoundManager.PlaySFX("button_click");
		subTabIdx = idx;
		Refresh(false);
		Core.Instance.dialogueManager.DialogueEvent.Invoke("clicked_tab");
	}

	/// <summary>
	/// Clears the panels that Start registered with the coin and gem managers.
	/// </summary>
	private void OnWindowClosed()
	{
		Core.Instance.coinsManager.SetPanelToNull();
		Core.Instance.gemsManager.SetPanelToNull();
	}

	/// <summary>
	/// Marks free gems as used and hides the button. The single gem is added only from the info
	/// window's callback.
	/// </summary>
	void OnFreeGemsGranted()
	{
		LevelSelectSceneController.isFreeGemsAvailable = false;
		freeGemButton.SetActive(false);
		Core.Instance.windowManager.ShowInfo(LeanLocalization.GetTranslationText("you_have_been_rewarded").Replace("{0}", "1 " + Utilities.GetIcon("gem")), null, true, () =>
			{
				Core.Instance.gemsManager.Add(1, true);
			});
	}

	public GameObject shopItemPf;
	public GameObject specialWindowPf;

	bool inAppShopViewedSent;

	/// <summary>
	/// Holds the overlays made for event IAP rows, indexed by item position, so that the next
	/// refresh can destroy them.
	/// </summary>
	private GameObject[] specialWindows = new GameObject[10];
}
