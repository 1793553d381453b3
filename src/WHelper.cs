using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A rescue offered for a rewarded ad: the helper's icon, what the ad gives, and what runs when the player takes or
/// refuses it.
/// </summary>
public class WHelperData
{
    public string spriteName;
    public string description;
    public Action acceptedAction;
    public Action declinedAction;
}

/// <summary>
/// Offers help for a rewarded ad: "watch" plays the ad and, once its reward is granted, closes and runs the accepted
/// action; "close" closes and runs the declined action.
/// </summary>
public class WHelper : MonoBehaviour
{
    public Image helperImage;
    public TextMeshProUGUI descText;

    WHelperData data;

    void OnEnable()
    {
        WrapperClass.OnRewardGranted += OnRewardGranted;
    }

    void OnDisable()
    {
        if (Core.isQuitting) return;
        WrapperClass.OnRewardGranted -= OnRewardGranted;
    }

    void InitWithData(WHelperData data)
    {
        this.data = data;
        helperImage.sprite = Core.Instance.iconsAtlas[data.spriteName];
        descText.SetText(data.description);
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        if (btnName == "watch") WrapperClass.ShowAd(AdsID.Helper);
        else GetComponent<WindowController>().CloseWindow(true, true, data.declinedAction);
    }

    void OnRewardGranted()
    {
        GetComponent<WindowController>().CloseWindow(true, true, data.acceptedAction);
    }
}
