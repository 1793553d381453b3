using System;

/// <summary>
/// The daily quests (the season's daily tasks): tells who counts them (quest tasks) each one the player completes, by its number.
/// </summary>
public class DailyQuestManager
{
    public event Action<int> QuestCompleted;

    public void TriggerQuestCompleted(int questNo)
    {
        if (QuestCompleted != null) QuestCompleted(questNo);
    }
}
