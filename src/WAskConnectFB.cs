/*
 * Handles the two choices of a prompt shown on the title screen. Each button closes the active
 * window first and acts only in the close callback: either it starts a Facebook login, or it opens
 * the change-name window and wires that window to the title scene.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class WAskConnectFB : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");

        switch (btnName)
        {
            case "connect":
                Singleton<Core>.Instance.windowManager.CloseActiveWindow(true, delegate ()
                {
                    Singleton<Core>.Instance.facebookManager.Login();
                });
                break;

            case "play_offline":
                Singleton<Core>.Instance.windowManager.CloseActiveWindow(true, delegate ()
                {
                    GameObject changeNameWindow = Singleton<Core>.Instance.windowManager.ShowWindow("Title/WChangeName");

                    // The title scene controller is looked up by the GameController tag on every
                    // click, so the object carrying TitleSceneController must keep that tag.
                    TitleSceneController titleSceneController = GameObject.FindWithTag("GameController").GetComponent<TitleSceneController>();

                    changeNameWindow.GetComponent<WChangeName>().OnChangeNameHandler = titleSceneController.UpdateText;

                    titleSceneController.autoPressStartIfChangeName = true;
                });
                break;
        }
    }
}
