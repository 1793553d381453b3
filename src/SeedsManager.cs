using UnityEngine;
using System;
using SimpleJSON;
using System.Collections.Generic;

#if UNITY_ANDROID || UNITY_IOS

public class SeedsManager : MonoBehaviour
{
    public const string CAMPAIGN_NAME = "example-interstitial";

    DateTime startDate = new DateTime(2018, 10, 1);
    DateTime endDate = new DateTime(2018, 11, 1);

    public bool isLoadedSuccess = false;

    public Google2u.IAPDataRow purchasingData;

    void Start()
    {
        isLoadedSuccess = false;
        Seeds.Instance.OnInAppMessageLoadSucceeded += OnInAppMessageLoadSucceeded;
        Seeds.Instance.OnNoInAppMessageFound += OnNoInAppMessageFound;
        Seeds.Instance.OnInAppMessageShownSuccessfully += OnInAppMessageShownSuccessfully;
        Seeds.Instance.OnInAppMessageShownInsuccessfully += OnInAppMessageShownInsuccessfully;
        Seeds.Instance.OnInAppMessageClicked += OnInAppMessageClicked;
        Seeds.Instance.OnInAppMessageDismissed += OnInAppMessageDismissed;
        Seeds.Instance.OnInAppMessageClickedWithDynamicPrice += OnInAppMessageClickedWithDynamicPrice;
        Seeds.Instance.RequestInAppMessage(CAMPAIGN_NAME);
    }

    void OnDisable()
    {
        if (Core.isQuitting) return;

        Seeds.Instance.OnInAppMessageLoadSucceeded -= OnInAppMessageLoadSucceeded;
        Seeds.Instance.OnNoInAppMessageFound -= OnNoInAppMessageFound;
        Seeds.Instance.OnInAppMessageShownSuccessfully -= OnInAppMessageShownSuccessfully;
        Seeds.Instance.OnInAppMessageShownInsuccessfully -= OnInAppMessageShownInsuccessfully;
        Seeds.Instance.OnInAppMessageClicked -= OnInAppMessageClicked;
        Seeds.Instance.OnInAppMessageDismissed -= OnInAppMessageDismissed;
        Seeds.Instance.OnInAppMessageClickedWithDynamicPrice -= OnInAppMessageClickedWithDynamicPrice;
    }

    void OnInAppMessageClickedWithDynamicPrice(string campaignName, decimal price)
    {
        Debug.Log("OnInAppMessageClickedWithDynamicPrice:" + campaignName + ",price:" + price);
    }

    void OnInAppMessageDismissed(string campaignName)
    {
        Debug.Log("OnInAppMessageDismissed:" + campaignName);
        purchasingData = null;
        Singleton<Core>.Instance.iapManager.OnProductPurchaseSuccess -= ProductPurchaseSuccessHandler;
    }

    void OnInAppMessageClicked(string campaignName)
    {
        Debug.Log("OnInAppMessageClicked:" + campaignName);

        Singleton<Core>.Instance.iapManager.BuyIAP(purchasingData._ProductID);
    }

    void OnInAppMessageShownInsuccessfully(string campaignName)
    {
        Debug.Log("OnInAppMessageShownInsuccessfully:" + campaignName);
    }

    void OnInAppMessageShownSuccessfully(string campaignName)
    {
        Debug.Log("OnInAppMessageShownSuccessfully:" + campaignName);
    }

    void OnNoInAppMessageFound(string campaignName)
    {
        Debug.Log("OnNoInAppMessageFound:" + campaignName);
    }

    void OnInAppMessageLoadSucceeded(string campaignName)
    {
        isLoadedSuccess = true;
        Debug.Log("OnInAppMessageLoadSucceeded:" + campaignName);
    }

    public bool OfferIsValid()
    {
        if (!Singleton<Core>.Instance.timeManager.isServerTimeAvailable) return false;

        if (SaveManager.playerData.playerName == "QaTesterPlayer") return true;

        return !(Singleton<Core>.Instance.timeManager.serverTime < startDate || Singleton<Core>.Instance.timeManager.serverTime >= endDate);
    }

    public bool ShowInApp(string campaignName, Google2u.IAPDataRow iapData, int session)
    {
        if (Seeds.Instance.IsInAppMessageLoaded(campaignName))
        {
            purchasingData = iapData;
            Singleton<Core>.Instance.iapManager.OnProductPurchaseSuccess -= ProductPurchaseSuccessHandler;
            Singleton<Core>.Instance.iapManager.OnProductPurchaseSuccess += ProductPurchaseSuccessHandler;
            Singleton<Core>.Instance.windowManager.ShowWindow("LevelSelect/WSeedsIAP", new WSeedsIAP.SeedsData { purchasingData = iapData, mapSession = session });
            return true;
        }

        return false;
    }

    public void ProductPurchaseSuccessHandler(string productID)
    {
        Singleton<Core>.Instance.iapManager.OnProductPurchaseSuccess -= ProductPurchaseSuccessHandler;

        if (purchasingData != null && productID == purchasingData._ProductID)
        {
            BuyItem();
        }
    }

    void BuyItem()
    {
        for (int i = 0; i < purchasingData._Requirement.Count; i++)
        {
            string requirement = purchasingData._Requirement[i];

            if (requirement.Contains("limited"))
            {
                string dataKey = requirement.Split(':')[1];
                Singleton<Core>.Instance.limitedItemManager.TryAddCounter(dataKey, 1);
            }
        }

        List<RegularData> rewards = new List<RegularData>();

        for (int i = 0; i < purchasingData._Info.Count; i++)
        {
            rewards.AddRange(Utilities.ParseRegular(purchasingData._Info[i], ParseRegularFormat.NormalWithAmountPlus));
        }

        Singleton<Core>.Instance.windowManager.ShowWindow("AllScene/WPurchaseSuccess", new WPurchaseSuccessData { productID = purchasingData._ProductID, imgTextureName = purchasingData._ProductID, title = null, infoDescription = null, itemName = purchasingData._Name, rewards = rewards });

        Singleton<Core>.Instance.vipRewardManager.AddTotalSpending(purchasingData._Price);
    }
}
#endif
