/*
 * Confirms leaving the game. Yes schedules local notifications and quits the application, and no
 * just closes this window.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using Lean.Localization;

public class WConfirmExit : MonoBehaviour {

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");

        switch (btnName)
        {
            case "yes":
                // Scheduled before Quit, while the application is still running.
                Singleton<Core>.Instance.localNotificationManager.ScheduleLocalNotifications();
                Application.Quit();
                break;

            case "no":
                GetComponent<WindowController>().CloseWindow();
                break;
        }
    }
}
