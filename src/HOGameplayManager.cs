using System;

/// <summary>
/// The hidden-object rounds: tells who counts them (quest tasks) each finished round's result and each mastery star.
/// </summary>
public class HOGameplayManager
{
    public delegate void MasteryStarAchievedHandler(object sender, int sceneIdx, int count, int prevCount);
    public event MasteryStarAchievedHandler MasteryStarAchieved;
    public event Action<HOGameplayData> PlayResultAssigned;

    public int GetHOPlayedCount()
    {
        return SaveManager.playerData.hoPlayedCount;
    }

    public void AssignPlayResult(HOGameplayData data)
    {
        if (PlayResultAssigned != null) PlayResultAssigned(data);
    }

    public void TriggerMasteryStarAchieved(int sceneIdx, int count, int prevCount)
    {
        if (MasteryStarAchieved != null) MasteryStarAchieved(this, sceneIdx, count, prevCount);
    }
}
