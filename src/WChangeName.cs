/*
 * Collects a player name and stores it. Typing keeps the cached name and the OK button's state in
 * step. OK saves the name locally, closes the window, and then calls whatever handler the opener
 * assigned.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using Lean.Localization;
using System;

public class WChangeName : MonoBehaviour
{
    public TMP_InputField inputText;
    public GameObject btnOk;

    public Action OnChangeNameHandler;

    string currentTypedName;

    public void OnWindowOpened()
    {
        inputText.ActivateInputField();
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");

        switch (btnName)
        {
            case "ok": CompleteEnterName(); break;
            case "cancel": GetComponent<WindowController>().CloseWindow(); break;
        }
    }

    public void CompleteEnterName()
    {
        if (string.IsNullOrEmpty(currentTypedName)) return;

        // This check must run before the assignment below: a null name marks the first save, so
        // New Player is tracked once and not on later renames.
        if (SaveManager.playerData.playerName == null) // first time load game
        {
            Singleton<Core>.Instance.analyticsManager.TrackEvent("New Player");
        }

        SaveManager.playerData.playerName = currentTypedName;
        SaveManager.SaveGame(saveToLocal: true, saveToCloud: false);

        GetComponent<WindowController>().CloseWindow(true, true, delegate ()
        {
            OnChangeNameHandler();
        });
    }

    public void OnTextChanged()
    {
        var currentTyped = inputText.text;

        btnOk.GetComponent<Button>().interactable = currentTyped != string.Empty;

        currentTypedName = currentTyped;
    }
}
