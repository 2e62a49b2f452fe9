/*
 * Declares a single method that returns a DialogueNodeData, leaving the choice to implementers.
 */
namespace Dialogue
{
    public interface IDialogueSelector
    {
        DialogueNodeData GetDialogue();
    }
}
