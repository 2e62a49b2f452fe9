/*
 * Button that answers the current dialogue with the answer held by the parent
 * DialogueAnswerDataContainer.
 */
using Tools;
using UITools;

namespace Dialogue.Views {
    internal sealed class DialogueOpenAnswerCheatButton : BasicButton {
        private DialogueAnswerDataContainer _answerData;
        private DialogueDataContainer _dialogueData;

//--------------------------------------------------------------------------------------------------------------

        private void Awake() {
            _answerData = GetComponentInParent<DialogueAnswerDataContainer>();
            _dialogueData = GetComponentInParent<DialogueDataContainer>();
        }

        /// <summary>
        /// It always reports Correct, whatever the answer's own status, and passes true as the last
        /// flag.
        /// </summary>
        protected override void ClickAction()
            => _dialogueData.AnswerDialogue(_answerData.Value, DialogueAnswerStatus.Correct, true);
    }
}
