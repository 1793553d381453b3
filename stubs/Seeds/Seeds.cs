// Stand-in for the Seeds in-app-message SDK: a singleton on a GameObject named "Seeds" (kept across scenes).
// A campaign request answers loaded or not found, on a later frame, from the campaigns it has (`campaigns`);
// ShowInAppMessage reports it shown. The player's click and dismiss are the public methods
// ClickInAppMessage(campaign) and DismissInAppMessage(campaign), which the host reaches with
// `send Seeds ClickInAppMessage <campaign>`.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Seeds : MonoBehaviour
{
    /// <summary>The campaigns the Seeds service has for this game.</summary>
    public static readonly List<string> campaigns = new List<string> { "example-interstitial" };

    static Seeds instance;

    readonly HashSet<string> loaded = new HashSet<string>();

    public event Action<string> OnInAppMessageLoadSucceeded;
    public event Action<string> OnNoInAppMessageFound;
    public event Action<string> OnInAppMessageShownSuccessfully;
    public event Action<string> OnInAppMessageShownInsuccessfully;
    public event Action<string> OnInAppMessageClicked;
    public event Action<string> OnInAppMessageDismissed;
    public event Action<string, decimal> OnInAppMessageClickedWithDynamicPrice;

    public static Seeds Instance
    {
        get
        {
            if (instance == null)
            {
                var go = new GameObject("Seeds");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<Seeds>();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    public void RequestInAppMessage(string campaignName)
    {
        StartCoroutine(AnswerRequest(campaignName));
    }

    IEnumerator AnswerRequest(string campaignName)
    {
        yield return null;
        if (campaigns.Contains(campaignName))
        {
            loaded.Add(campaignName);
            OnInAppMessageLoadSucceeded?.Invoke(campaignName);
        }
        else
        {
            OnNoInAppMessageFound?.Invoke(campaignName);
        }
    }

    public bool IsInAppMessageLoaded(string campaignName) => loaded.Contains(campaignName);

    public void ShowInAppMessage(string campaignName)
    {
        if (loaded.Remove(campaignName)) OnInAppMessageShownSuccessfully?.Invoke(campaignName);
        else OnInAppMessageShownInsuccessfully?.Invoke(campaignName);
    }

    public void ClickInAppMessage(string campaignName)
    {
        OnInAppMessageClicked?.Invoke(campaignName);
    }

    public void DismissInAppMessage(string campaignName)
    {
        OnInAppMessageDismissed?.Invoke(campaignName);
    }
}
