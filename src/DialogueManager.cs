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
}
