using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Names the pet, as WChangeName names the player. Opened with true when the cat has just come home (it must be named,
/// so there is no cancel), with false from the pet's menus.
/// </summary>
public class WChangePetName : MonoBehaviour
{
    public TMP_InputField inputText;
    public GameObject btnOk;
    public GameObject btnCancel;

    string currentTypedName;

    void InitWithData(bool isFirstName)
    {
        btnCancel.SetActive(!isFirstName);
    }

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
        SaveManager.playerData.petName = currentTypedName;
        SaveManager.SaveGame();
        GetComponent<WindowController>().CloseWindow();
    }

    public void OnTextChanged()
    {
        currentTypedName = inputText.text.Trim();
        btnOk.GetComponent<Button>().interactable = currentTypedName != string.Empty;
    }
}
