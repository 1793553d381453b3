using System;
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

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

    /// <summary>
    /// Starts a tutorial the player has not seen (while tutorials are on); true when it starts. With checkOnly it only
    /// tells whether it would start.
    /// </summary>
    public bool ShowDialogueIfMetRequirement(DialogueID id, bool checkOnly = false)
    {
        if (!Elvevan.HM4.Settings.showTutorials || IsDialogueShown(id)) return false;
        if (!checkOnly) ShowDialogue((int)id);
        return true;
    }

    /// <summary>
    /// Shows a dialogue. Its script and art are not in the game's files, so showing it is running its start and end:
    /// it is current while it shows, and marked shown.
    /// </summary>
    void ShowDialogue(int id)
    {
        currentDialogueId = id;
        IsShowing = true;
        if (OnDialogueStart != null) OnDialogueStart();
        SetDialogShowed(id);
        IsShowing = false;
        currentDialogueId = -1;
        if (OnDialogueEnd != null) OnDialogueEnd();
    }

    /// <summary>Shows the first unseen tutorial of the current scene (the dialogue itself blocks input while it shows).</summary>
    public void CheckForAvailableTutorial(bool blockInput = true)
    {
        DialogueID id;
        if (sceneTutorials.TryGetValue(SceneManager.GetActiveScene().name, out id)) ShowDialogueIfMetRequirement(id);
    }

    static readonly Dictionary<string, DialogueID> sceneTutorials = new Dictionary<string, DialogueID>
    {
        { "HomeScene", DialogueID.Decor_Tutorial_1 }, { "Match3HexScene", DialogueID.Match3Hex_Tutorial }, { "OnetScene", DialogueID.Onet_Tutorial }
    };

    /// <summary>Points a dialogue's arrow at a place on the screen.</summary>
    public void ShowArrow(Vector2 position, DialogueArrow arrow, float scale)
    {
        Debug.Log("Dialogue arrow " + arrow + " at " + position);
    }
}
