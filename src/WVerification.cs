/*
 * Guards a full reset behind a random four-digit code: once the typed code matches, the player
 * data is replaced, saved and reloaded, and OnChangeNameHandler runs after the window closes.
 */
using System;
using TMPro;
using UnityEngine;

/// <summary>
/// Asks the player to type the code shown before the game starts over with a new player; then runs
/// OnChangeNameHandler.
/// </summary>
public class WVerification : MonoBehaviour
{
    public TextMeshProUGUI codeText;
    public TMP_InputField inputText;

    public Action OnChangeNameHandler;

    string code;

    void Awake()
    {
        // The int overload of Random.Range excludes its upper bound, so the code is always 1000 to
        // 9999.
        code = UnityEngine.Random.Range(1000, 10000).ToString();
        codeText.text = code;
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");

        switch (btnName)
        {
            case "ok":
                // The comparison is exact, so a wrong entry or one with spaces leaves the window
                // open.
                if (inputText.text != code) return;
                SaveManager.playerData = new PlayerData();
                SaveManager.SaveGame(true, false);
                Singleton<Core>.Instance.ReloadFromSave();
                GetComponent<WindowController>().CloseWindow(true, true, () =>
                {
                    if (OnChangeNameHandler != null) OnChangeNameHandler();
                });
                break;

            case "cancel":
                GetComponent<WindowController>().CloseWindow();
                break;
        }
    }
}
