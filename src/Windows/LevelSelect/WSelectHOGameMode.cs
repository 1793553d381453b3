using UnityEngine;

namespace Windows.LevelSelect
{
    /// <summary>
    /// Picks the game mode of the level info's next round (open with every feature unlocked): each mode button sends
    /// its mode's code and, for Classic, Memory and Mirror, its search mode's code after a space ("C W").
    /// </summary>
    public class WSelectHOGameMode : MonoBehaviour
    {
        public void OnButtonClick(string btnName)
        {
            SoundManager.PlaySFX("button_click");
            string[] codes = btnName.Split(' ');
            if (btnName != "close")
                Core.Instance.windowManager.GetWindowController<WLevelInfo>().ChangeHOGameMode(codes[0], codes.Length > 1 ? codes[1] : "");
            Core.Instance.windowManager.CloseActiveWindow();
        }
    }
}
