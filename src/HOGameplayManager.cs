using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// The hidden-object rounds: the round being set up (scene, mode, energy cost), the rounds played, and who counts
/// them (quest tasks) each finished round's result and each mastery star. The amulets that work for the next scene
/// end with its result.
/// </summary>
public class HOGameplayManager
{
    public static int HOSceneIdx;
    public static bool storyMode;
    public static HOGameMode HOGameMode;
    public static HOSearchMode HOSearchMode;
    public static int energyCost;
    public static GameDifficulty HODifficulty
    {
        get { return SaveManager.playerData.sceneCurrentLevel[HOSceneIdx] == 1 ? GameDifficulty.Challenge : GameDifficulty.Normal; }
    }

    public delegate void MasteryStarAchievedHandler(object sender, int sceneIdx, int count, int prevCount);
    public event MasteryStarAchievedHandler MasteryStarAchieved;
    public event Action<HOGameplayData> PlayResultAssigned;

    /// <summary>Items (regular texts) the next rounds drop first, one a round, where the scene can drop them.</summary>
    public List<string> forceDropItems = new List<string>();

    public HOGameplayManager()
    {
        // A round is played from the moment its scene loads.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == SceneID.HiddenObjectScene.ToString() && Core.Instance.hoGameplayManager == this) SaveManager.playerData.hoPlayedCount++;
        };
    }

    public int GetHOPlayedCount()
    {
        return SaveManager.playerData.hoPlayedCount;
    }

    public void AssignPlayResult(HOGameplayData data)
    {
        for (int i = 0; i < data.oriLogoCount; i++) Core.Instance.messageBus.Send("ORI_LOGO_FOUND", data.sceneIdx);
        foreach (AmuletID amulet in new[] { AmuletID.BiggerSocks, AmuletID.ToyRabbitsFoot, AmuletID.Picturesque }) Core.Instance.amuletsManager.EndAmuletEffect(amulet);
        if (PlayResultAssigned != null) PlayResultAssigned(data);
    }

    public void TriggerMasteryStarAchieved(int sceneIdx, int count, int prevCount)
    {
        if (MasteryStarAchieved != null) MasteryStarAchieved(this, sceneIdx, count, prevCount);
    }
}
