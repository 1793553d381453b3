using System;
using System.Collections.Generic;

/// <summary>
/// The story dialogues and tutorials: which have been shown (saved), and showing them.
/// </summary>
public class DialogueManager
{
    public bool IsDialogueShown(DialogueID id)
    {
        return IsDialogueShown((int)id);
    }

    public bool IsDialogueShown(int id)
    {
        return SaveManager.playerData.shownDialogues.Contains(id);
    }

    public void SetDialogShowed(int id)
    {
        if (IsDialogueShown(id)) return;
        SaveManager.playerData.shownDialogues.Add(id);
        SaveManager.SaveGame();
    }

    public int currentDialogueId = -1;
    public Action<string> DialogueEvent = delegate { };

    /// <summary>Starts a tutorial the player has not seen (while tutorials are on); true when it starts.</summary>
    public bool ShowDialogueIfMetRequirement(DialogueID id)
    {
        if (!Elvevan.HM4.Settings.showTutorials || IsDialogueShown(id)) return false;
        currentDialogueId = (int)id;
        SetDialogShowed((int)id);
        return true;
    }
}
