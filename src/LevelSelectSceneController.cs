using UnityEngine;

/// <summary>
/// The map scene: its NPCs and the scenes it unlocks.
/// </summary>
public class LevelSelectSceneController : MonoBehaviour
{
    /// <summary>The shop's free gems (a rewarded ad) can be taken once a session.</summary>
    public static bool isFreeGemsAvailable = true;

    public NPCManager npcManager;
    public SpecialOfferButtonController specialOfferButton;

    /// <summary>Unlocks the scenes the player's level has reached; the map's scene buttons are not part of the map yet.</summary>
    public void CheckForSceneUnlock()
    {
    }
}
