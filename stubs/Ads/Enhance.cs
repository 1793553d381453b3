// Stand-in for FGL Enhance (the ad mediation SDK): every ad is ready, a rewarded ad is watched to the end and
// grants on a later frame, an interstitial is logged, and no data-consent opt-in is required.
// RewardType sits at namespace level because the game names it FGLEnhance.RewardType.
using System;
using StubsCommon;
using UnityEngine;

namespace FGLEnhance
{
    public enum RewardType { ITEM }

    public static class Enhance
    {
        public static bool IsRewardedAdReady(string placement) => true;

        public static bool IsInterstitialReady(string placement) => true;

        public static void ShowRewardedAd(string placement, Action<RewardType, int> onRewardGranted, Action onRewardDeclined, Action onRewardUnavailable)
        {
            Debug.Log("Enhance: rewarded ad shown (" + placement + ")");
            NextFrame.Post(() => onRewardGranted(RewardType.ITEM, 1));
        }

        public static void ShowInterstitialAd(string placement)
        {
            Debug.Log("Enhance: interstitial ad shown (" + placement + ")");
        }

        public static void RequiresDataConsentOptIn(Action onRequired, Action onNotRequired)
        {
            NextFrame.Post(onNotRequired);
        }

        public static void ServiceTermsOptIn()
        {
            Debug.Log("Enhance: service terms opted in");
        }
    }
}
