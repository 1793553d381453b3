using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using Lean.Localization;
using TMPro;
using UnityEngine.Networking;

public class WNewerVersionAvailable : MonoBehaviour
{
    public TextMeshProUGUI descText;

    void Start()
    {
        string platform = LeanLocalization.GetTranslationText("play_store");
#if UNITY_ANDROID
        platform = LeanLocalization.GetTranslationText("play_store");
#elif UNITY_IOS
        platform = LeanLocalization.GetTranslationText("app_store");
#endif
        descText.text = string.Format(LeanLocalization.GetTranslationText("outdated_version_info"), platform);
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");

        switch (btnName)
        {
            case "close":
                Singleton<Core>.Instance.windowManager.CloseActiveWindow();
                break;

            case "update":
                string url = "market://details?id=air.com.meldazo.hmfourfree";
#if UNITY_IOS
        url = "itms://itunes.apple.com/app/idYOUR_APP_ID";
#elif UNITY_ANDROID
        url = "market://details?id=air.com.meldazo.hmfourfree";
#endif
                Application.OpenURL(url);
                break;
        }
    }
}
