using System;
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// The story dialogues and tutorials: which have been shown (saved), and showing them.
/// </summary>
public class DialogueManager
{
    public enum DialogueArrow { UP, DOWN, RIGHT, LEFT }

    public delegate void DialogueShowedHandler(object sender, int id);
    public event DialogueShowedHandler DialogueShowed;

    /// <summary>Actions a dialogue asks the scene for ("give_4_gems", "next_action" …).</summary>
    public UnityEvent<string> DialogueActionEvent = new UnityEvent<string>();
    /// <summary>Things the player did that a running tutorial may wait for ("clicked_tab" …).</summary>
    public Action<string> DialogueEvent = delegate { };
    public Action OnDialogueStart;
    public Action OnDialogueEnd;
    public int currentDialogueId = -1;
    public bool IsShowing;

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
        if (DialogueShowed != null) DialogueShowed(this, id);
    }

    /// <summary>Starts a tutorial the player has not seen (while tutorials are on); true when it starts.</summary>
    public bool ShowDialogueIfMetRequirement(DialogueID id)
    {
        if (!Elvevan.HM4.Settings.showTutorials || IsDialogueShown(id)) return false;
        currentDialogueId = (int)id;
        SetDialogShowed((int)id);
        return true;
    }

    /// <summary>With checkOnly, tells whether the tutorial would start without starting it.</summary>
    public bool ShowDialogueIfMetRequirement(DialogueID id, bool checkOnly)
    {
        if (checkOnly) return Elvevan.HM4.Settings.showTutorials && !IsDialogueShown(id);
        return ShowDialogueIfMetRequirement(id);
    }
}
