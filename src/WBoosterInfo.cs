/*
 * Plays the click sound for every button name passed in, and closes its window through
 * WindowController only for "ok".
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WBoosterInfo : MonoBehaviour 
{
    void Start()
    {
    }

    public void OnButtonClick(string btnName)
    {
        SoundManager.PlaySFX("button_click");
        
        switch (btnName)
        {
            case "ok":
                GetComponent<WindowController>().CloseWindow();
                break;
        }
    }
}
