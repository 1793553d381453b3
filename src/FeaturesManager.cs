using System;
using Elvevan.HM4.QuestSystem;

/// <summary>
/// Which parts of the game the player has opened: a feature with a quest flag of its name (QuestFlagID, the number of
/// the quest that opens it) is unlocked once that quest is claimed; the others are always open.
/// </summary>
public class FeaturesManager
{
    public bool IsUnlocked(FeaturesID id)
    {
        QuestFlagID flag;
        Quest quest;
        return !Enum.TryParse(id.ToString(), out flag)
            || !Singleton<Core>.Instance.questManager.RegisteredQuestList.TryGetValue((int)flag, out quest)
            || quest.questState == Quest.QuestState.CLAIMED;
    }
}
