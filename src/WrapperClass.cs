/*
 * Routes the game's ad and data-consent requests to the Enhance SDK behind one static API. Callers
 * pass an AdsID to IsAdReady or ShowAd. Both first apply gates (too few hidden-object plays, the
 * test setting, VIP level) and then map the id to an Enhance placement name. For rewarded ads, the
 * private handlers are handed to Enhance as callbacks; they log, track or show a message, then
 * raise the public OnRewardGranted, OnRewardDeclined or OnRewardUnavailable events. AdID keeps the
 * last shown id so the SDK's two-argument granted callback can forward to the AdsID handler.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using FGLEnhance;
using GA;
using Fabric.Answers;
using UnityEngine.Advertisements;
using Elvevan.HM2.Ads;
using Elvevan.HM2.Analytics;
using AppsFlyerSDK;

public static class WrapperClass
{
	public const int NO_ADS_VIP_LEVEL = 1;
	public const int ADS_STARTING_LEVEL = 5;

	//======================================= PERMANENT NO ADS ============================================
	static bool _disableAllAds = false;
	public static bool disableAllAds
	{
		get
		{
			// Until the player has played ADS_STARTING_LEVEL (5) hidden-object rounds, every ad is
			// treated as disabled; a count of 4 returns true whatever _disableAllAds holds.
			if (HOUtilities.GetHOPlayedCount () < ADS_STARTING_LEVEL) return true;
			return _disableAllAds;
		}
	}

	//======================================= REGULAR ADS ============================================
	public static System.Action OnRewardGranted; // when ads is finished and player completes the ads, they will get reward
	public static System.Action OnRewardDeclined; // when ads is finished but player does not complete the ads, they won't get reward 
	public static System.Action OnRewardUnavailable;// when no ads available to show rewarded ads
	public static AdsID AdID;

	public static bool IsAdReady(AdsID id)
	{
        if (disableAllAds)
        {
            return false;
        }
        
        // Test mode reports any ad as ready without asking Enhance, but only after the disable
        // check has passed.
        if (Elvevan.HM4.Settings.testIapAndAds) return true;

        // value stays false for any AdsID that the switch in CallIsAdReady does not handle.
        bool value = false;
		CallIsAdReady(id, ref value);
		return value;
	}

	public static void ShowAd(AdsID id)
    {
        if (disableAllAds)
        {
            return;
        }

        // Only interstitials are suppressed for VIP players; rewarded ads still show at VIP level
        // 1 and above.
        if (SaveManager.playerData.vipLevel >= NO_ADS_VIP_LEVEL && id == AdsID.Interstitial) 
		{
			Debug.Log("Don't show interstitial ads because VIP level is more than " + NO_ADS_VIP_LEVEL);
			return;
		}

		Debug.Log("Show Ad: " + id.ToString());

		CallShowAd(id);
        // This is logged right after the show call, even when CallShowAd found no interstitial
        // ready and displayed nothing.
        Answers.LogContentView("Ads Viewed", id.ToString(), null, null);
        if(id == AdsID.Interstitial)
        {
            AppsFlyer.trackRichEvent("interstitial_ad_complete", new Dictionary<string, string>());
        }

        // In test mode a rewarded id is granted immediately here, on top of whatever callbacks
        // Enhance fires.
        if (Elvevan.HM4.Settings.testIapAndAds && id != AdsID.Interstitial) // grant the reward when testing ads
            OnRewardGrantedHandler(id);
    }

	/// <summary>
	/// The id is not read inside; the handler tracks the analytics event and then notifies
	/// OnRewardGranted subscribers.
	/// </summary>
	static void OnRewardGrantedHandler(AdsID id)
	{
		Debug.Log("Reward Granted!");

		Core.Instance.analyticsManager.TrackEvent("rewarded_ad_complete",null);

		// With no subscribers the delegate is null, so it is checked before invoking.
		if (OnRewardGranted != null)
			OnRewardGranted();
	}

	static void OnRewardDeclinedHandler()
	{
		Debug.Log("Reward declined");
		Core.Instance.windowManager.ShowInfo("Please wait until ads completed to receive your reward");
		if (OnRewardDeclined != null)
			OnRewardDeclined();
	}

	static void OnRewardUnavailableHandler()
	{
		Debug.Log("Reward unavailable");
		Core.Instance.windowManager.ShowInfo("There are currently no ads available.");
		if (OnRewardUnavailable != null)
			OnRewardUnavailable();
	}


    public static void IsGDPRRequired(System.Action OnGDPRRequired, System.Action OnGDPRNotRequired)
    {
        CallIsGDPRRequired(OnGDPRRequired, OnGDPRNotRequired);
    }


    public static void AcceptGDPROptIn()
    {
        CallAcceptGDPROptIn();
    }
        
    //========================================= ENHANCE ====================================
    #region Enhance
    private static System.Action<RewardType, Int32> cb_ad_reward_granted_success;
    private static System.Action cb_ad_reward_declined_success;
    private static System.Action cb_ad_reward_unavailable_success;

    private static System.Action<RewardType, Int32> cb_ad_reward_granted_helper;
    private static System.Action cb_ad_reward_declined_helper;
    private static System.Action cb_ad_reward_unavailable_helper;

    private static System.Action<RewardType, Int32> cb_ad_reward_granted_neutral;
    private static System.Action cb_ad_reward_declined_neutral;
    private static System.Action cb_ad_reward_unavailable_neutral;


    //FGL Enhance IsAdReady
    private static void CallIsAdReady(AdsID id, ref bool value)
    {
        switch (id)
        {
            // Both success ids share the single "SUCCESS" placement.
            case AdsID.SuccessLevelUp:
            case AdsID.SuccessLevelComplete:
                value = Enhance.IsRewardedAdReady("SUCCESS");
                break;
            case AdsID.Helper:
                value = Enhance.IsRewardedAdReady("HELPER");
                break;
            case AdsID.Neutral:
                value = Enhance.IsRewardedAdReady("NEUTRAL");
                break;
            case AdsID.Interstitial:
                value = Enhance.IsInterstitialReady("default");
                break;
        }
    }


    private static void CallShowAd(AdsID id)
    {
        switch (id)
        {
            case AdsID.SuccessLevelUp:
            case AdsID.SuccessLevelComplete:
            {
                // Enhance's granted callback has a (RewardType, Int32) signature, so this resolves
                // to the private overload below rather than the AdsID handler.
                Enhance.ShowRewardedAd("SUCCESS", OnRewardGrantedHandler, OnRewardDeclinedHandler, OnRewardUnavailableHandler);
                break;
            }
            case AdsID.Helper:
            {
                Enhance.ShowRewardedAd("HELPER", OnRewardGrantedHandler, OnRewardDeclinedHandler, OnRewardUnavailableHandler);
                break;
            }
            case AdsID.Neutral:
            {
                Enhance.ShowRewardedAd ("NEUTRAL", OnRewardGrantedHandler, OnRewardDeclinedHandler, OnRewardUnavailableHandler);
                break;
            }
            case AdsID.Interstitial:
            {
                    // Readiness is checked again so ShowInterstitialAd is called only when an ad
                    // is loaded; otherwise nothing is shown.
                    if (Enhance.IsInterstitialReady ("default"))
                    {
                        Enhance.ShowInterstitialAd ("default");
                    }
                break;
            }
        }

        // AdID is stored after the Enhance call returns, and the granted overload reads it when
        // forwarding.
        AdID = id;
    }


    private static void OnRewardGrantedHandler(FGLEnhance.RewardType rewardType, Int32 rewardValue)
    {
       
        // The SDK's reward type and value are dropped; the reward is reported under the stored
        // AdID instead.
        OnRewardGrantedHandler(AdID);
    }


    //======================================= GDPR ==========================
    private static void CallIsGDPRRequired(System.Action OnGDPRRequired, System.Action OnGDPRNotRequired)
    {
        // Enhance calls back exactly one of the two actions the caller supplied.
        Enhance.RequiresDataConsentOptIn(OnGDPRRequired, OnGDPRNotRequired);
    }

    private static void CallAcceptGDPROptIn()
    {
        Enhance.ServiceTermsOptIn();
    }

    #endregion
}
