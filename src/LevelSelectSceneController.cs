using UnityEngine;

/// <summary>
/// The map scene: its NPCs and the scenes it unlocks.
/// </summary>
public class LevelSelectSceneController : MonoBehaviour
{
    public NPCManager npcManager;

    /// <summary>Unlocks the scenes the player's level has reached; the map's scene buttons are not part of the map yet.</summary>
    public void CheckForSceneUnlock()
    {
    }
}
