/*
 * Treats a quest requirement as met once one given dialogue has been shown, listening to the
 * dialogue manager between Start and Stop and raising RequirementPassed when that dialogue
 * appears.
 */
using Elvevan.HM4.QuestSystem;

namespace Elvevan.HM4
{
    public class DialogEventQuestRequirement : IQuestRequirement
    {
        private DialogueManager dialogueManager;
        private int dialogueId;

        public event RequirementPassedHandler RequirementPassed;
        public int DialogueEventHandler { get; private set; }

        public DialogEventQuestRequirement(int dialogueId, DialogueManager dialogueManager)
        {
            this.dialogueManager = dialogueManager;
            this.dialogueId = dialogueId;
        }

        public void Start()
        {
            dialogueManager.DialogueShowed += DialogueShowedHandler;
        }

        public void Stop()
        {
            // Detaches the handler so no notifications arrive after Stop.
            dialogueManager.DialogueShowed -= DialogueShowedHandler;
        }

        private void DialogueShowedHandler(object sender, int dialogueId)
        {
            // Every dialogue shown fires this handler, so ids other than the tracked one are
            // ignored.
            if (this.dialogueId != dialogueId)
            {
                return;
            }

            // The manager is asked again rather than relying on the event alone.
            if (IsRequirementPassed())
            {
                RequirementPassed(this);
            }
        }

        public bool IsRequirementPassed()
        {
            return dialogueManager.IsDialogueShown(dialogueId);
        }
    }
}
