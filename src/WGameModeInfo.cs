/*
 * Shows a game mode's title and description, closes the active window on "close" or "ok", saves
 * the hide-info toggle at once, and tells dialogue to tween all customers back in when the window
 * closes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Coffee.UIEffects;

public class WGameModeInfo : MonoBehaviour 
{
	public TextMeshProUGUI titleText;
	public TextMeshProUGUI descText;
	public Toggle dontShowToggle;

	void InitWithData(string titleAndDesc)
	{
		// The input needs at least one '|', as in "Title|Desc"; without it index 1 does not exist.
		string[] titleDesc = titleAndDesc.Split('|');
		titleText.SetText(titleDesc[0]);
		descText.SetText(titleDesc[1]);
	}

	public void OnButtonClick(string btnName)
	{
		//Add button click sound
		SoundManager.PlaySFX("button_click");

		switch (btnName)
		{
			case "close":
			case "ok":
				Core.Instance.windowManager.CloseActiveWindow();
				break;
			
		}
	}

	public void OnToggleChanged(bool status)
	{
		SaveManager.playerData.hideHOInfo = status;
        SaveManager.SaveGame();
	}

	void OnWindowClosed()
	{
		Core.Instance.dialogueManager.DialogueActionEvent.Invoke("tween_in_all_customer");
	}
}
