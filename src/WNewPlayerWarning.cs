/*
 * Asks the player to agree before verification. The answer is stored and acted on only when the
 * window closes: agreement opens the verification window and forwards the rename handler to it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class WNewPlayerWarning : MonoBehaviour
{
    bool agree;

    public Action OnChangeNameHandler;

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");

        switch (btnName)
        {
            case "yes":
                // Both buttons close the window, and this flag decides what OnWindowClosed does.
                agree = true;
                GetComponent<WindowController>().CloseWindow();
                break;

            case "no":
                agree = false;
                GetComponent<WindowController>().CloseWindow();
                break;
        }
    }

    public void OnWindowClosed()
    {
        if (agree)
        {
            GameObject ui = Singleton<Core>.Instance.windowManager.ShowWindow("Title/WVerification");
            ui.GetComponent<WVerification>().OnChangeNameHandler = OnChangeNameHandler;
        }
    }
}
