/*
 * Pause menu for the mini-game scenes. Start sets Time.timeScale to 0 and OnWindowClosed sets it
 * back to 1, so the game is frozen while this window is open. Each button name routes through
 * OnButtonClick. The audio and game-info toggles flip a saved flag, save locally, and redraw their
 * button through the matching Update method. The map button asks for confirmation before leaving
 * the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using Lean.Localization;

namespace Windows.HO
{
    public class WPauseGame : MonoBehaviour
    {
        void Start()
        {
            // All three buttons are drawn from the saved flags before anything can toggle them.
            UpdateMusicBtn();
            UpdateSoundBtn();
            UpdateGameInfoBtn();

            // The help button is shown only in the solitaire scene, and the game-info option only
            // in the hidden object scene.
            if (SceneManager.GetActiveScene().name == "SolitaireScene")
            {
                transform.Find("Help Button").gameObject.SetActive(true);
            }
            if (SceneManager.GetActiveScene().name != "HiddenObjectScene")
            {
                transform.Find("Menu Container/Game Info Container").gameObject.SetActive(false);
            }

            // pause game
            Time.timeScale = 0;
        }

        public void OnButtonClick(string btnName)
        {            
            SoundManager.PlaySFX("button_click");
            switch (btnName)
            {
                case "resume":
                    Core.Instance.windowManager.CloseActiveWindow();
                    break;
                case "map":
                    string questionText;                    
                    // The hidden object scene gets its own confirmation text; every other scene
                    // uses the match-3 quit text.
                    if (SceneManager.GetActiveScene().name == "HiddenObjectScene")
                    {
                        questionText = LeanLocalization.GetTranslationText("confirm_map");
                    }
                    else
                    {
                        questionText = LeanLocalization.GetTranslationText("match3_quit_info");
                    }

                    Core.Instance.windowManager.ShowWindow("AllScene/WConfirmation", new WConfirmationData(
                        LeanLocalization.GetTranslationText("confirm"),
                        questionText,
                        delegate ()
                        {
                            // Only the confirm callback is supplied, and GoToMap runs from it; the
                            // second callback is null.
                            GoToMap();
                        },
                        null));
                    break;
                case "music":
                    // The flag is saved locally, with no cloud save, before the button is redrawn
                    // and the mute is applied.
                    SaveManager.playerData.muteMusic = !SaveManager.playerData.muteMusic;
                    SaveManager.SaveGame(cloudSave: false);

                    UpdateMusicBtn();

                    SoundManager.MuteMusic(SaveManager.playerData.muteMusic);
                    break;
                case "sound":
                    SaveManager.playerData.muteSound = !SaveManager.playerData.muteSound;
                    SaveManager.SaveGame(cloudSave: false);

                    UpdateSoundBtn();

                    SoundManager.MuteSFX(SaveManager.playerData.muteSound);
                    break;
                case "gameInfo":
                    // This toggle only saves the flag and redraws its button; nothing here applies
                    // it to the running scene.
                    SaveManager.playerData.hideHOInfo = !SaveManager.playerData.hideHOInfo;
                    SaveManager.SaveGame(cloudSave: false);

                    UpdateGameInfoBtn();
                    break;
                case "reportProblem":
                    Core.Instance.ReportProblem();
                    break;
                case "help":
                    Core.Instance.windowManager.ShowWindow("Solitaire/WSolitaireHelp");
                    break;
            }
        }

        void GoToMap()
        {
            // The pause window is closed before the scene load is requested.
            Core.Instance.windowManager.CloseActiveWindow(false);
            // Players who have not yet seen the map tutorial dialogue go to the title scene;
            // everyone else goes to level select.
            if (Core.Instance.dialogueManager.IsDialogueShown(DialogueID.Map_Tutorial) == false)
                Core.Instance.LoadScene(SceneID.TitleScene);
            else
                Core.Instance.LoadScene(SceneID.LevelSelectScene);
        }

        public void UpdateMusicBtn()
        {
            Transform btnTransform = transform.Find("Menu Container/Music Container/Music Button");
            // When muted, the button is red with the localized off label; otherwise it is blue
            // with the on label.
            btnTransform.GetComponent<Image>().sprite = Core.Instance.windowAtlas[SaveManager.playerData.muteMusic ? "btn_red" : "btn_blue"];
            btnTransform.GetComponentInChildren<TextMeshProUGUI>().text = SaveManager.playerData.muteMusic ? LeanLocalization.GetTranslationText("off_caps") : LeanLocalization.GetTranslationText("on_caps");
        }
        public void UpdateSoundBtn()
        {
            Transform btnTransform = transform.Find("Menu Container/Sound Container/Sound Button");
            btnTransform.GetComponent<Image>().sprite = Core.Instance.windowAtlas[SaveManager.playerData.muteSound ? "btn_red" : "btn_blue"];
            btnTransform.GetComponentInChildren<TextMeshProUGUI>().text = SaveManager.playerData.muteSound ? LeanLocalization.GetTranslationText("off_caps") : LeanLocalization.GetTranslationText("on_caps");
        }
        public void UpdateGameInfoBtn()
        {
            Transform btnTransform = transform.Find("Menu Container/Game Info Container/Game Info Button");
            // For game info, red and off mean hideHOInfo is true, so "off" means the info is
            // hidden.
            btnTransform.GetComponent<Image>().sprite = Core.Instance.windowAtlas[SaveManager.playerData.hideHOInfo ? "btn_red" : "btn_blue"];
            btnTransform.GetComponentInChildren<TextMeshProUGUI>().text = SaveManager.playerData.hideHOInfo ? LeanLocalization.GetTranslationText("off_caps") : LeanLocalization.GetTranslationText("on_caps");
        }

        void OnWindowClosed()
        {
            // Restores the normal speed that Start froze; 1 is Unity's default time scale.
            Time.timeScale = 1;
        }
    }
}
