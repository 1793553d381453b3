/*
 * Screenshot saved window that fills its localized texts at start. Ok closes it; share signs in,
 * posts the last screenshot, then closes and shows a success message. Closing frees the held
 * screenshot data.
 */
using UnityEngine;
using Lean.Localization;
using TMPro;
using System;

public class WScreenshotSaved : MonoBehaviour
{
    public TextMeshProUGUI descText;
    public TextMeshProUGUI shareBtnText;

    void Start()
    {
        // The save location word is put into the localized "{0}" placeholder.
        descText.SetText(LeanLocalization.GetTranslationText("screenshot_saved_to").Replace("{0}", "Gallery"));
        shareBtnText.SetText(Utilities.GetIcon("fb_logo") + " " + LeanLocalization.GetTranslationText("share"));
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click", false, 0, float.MaxValue, float.MaxValue, new Vector3(), null, SoundDuckingSetting.DoNotDuck, 0, 1f);
        switch (btnName)
        {
            case "ok":
                Core.Instance.windowManager.CloseActiveWindow();
                break;
            case "share":
                // Posting starts only after sign-in succeeds; the success message opens from the
                // close callback, after this window is gone.
                Core.Instance.facebookManager.EnsureLoggedIn(() =>
                {
                    Core.Instance.facebookManager.PostScreenshot(Core.Instance.screenshot.lastScreenshotTextureData, Core.Instance.screenshot.lastScreenshotFileName, () =>
                    {
                        GetComponent<WindowController>().CloseWindow(true, true, () =>
                        {
                            Core.Instance.windowManager.ShowWindow("AllScene/WInfo", LeanLocalization.GetTranslationText("share_screenshot_success"));
                        });
                    });
                }, null, true);
                break;
        }
    }

    void OnWindowClosed() 
    {
        // Runs on every close, so the texture data is freed whether or not it was shared.
        Core.Instance.screenshot.ClearLastScreenshotTextureData();
    }
}
