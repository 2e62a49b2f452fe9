/*
 * On click, asks the parent DialogueHistoryHandler to return to the previous text, passing true.
 */
using UITools;

namespace Dialogue.Views {
    internal sealed class GoToPreviousDialogueFromHistoryButton : BasicButton {
        private DialogueHistoryHandler _historyHandler;

        private void Awake() => _historyHandler = GetComponentInParent<DialogueHistoryHandler>();

        protected override void ClickAction() => _historyHandler.ReturnToPreviousText(true);
    }
}
