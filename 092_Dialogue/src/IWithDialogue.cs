/*
 * Exposes two read-only DialogueNodeData values, a primary dialogue and a secondary one.
 */
namespace Dialogue
{
    public interface IWithDialogue
    {
        DialogueNodeData Dialogue           { get; }
        DialogueNodeData SecondaryDialogue  { get; }
    }
}
