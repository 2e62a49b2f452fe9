/*
 * Button for one dialogue answer: on click it hands the answer held by the parent
 * DialogueAnswerDataContainer to the parent DialogueDataContainer.
 */
using Tools;
using UITools;
using UnityEngine;

namespace Dialogue.Views {
    public class DialogueAnswerButton : BasicButton {
        private DialogueDataContainer _dialogueData;
        private DialogueAnswerDataContainer _answerData;
        private DialogueAnswer Answer => _answerData.Property.Value;

//--------------------------------------------------------------------------------------------------------------

        private void Awake() {
            _dialogueData = GetComponentInParent<DialogueDataContainer>();
            _answerData = GetComponentInParent<DialogueAnswerDataContainer>();
        }

        /// <summary>
        /// The status is taken from the answer itself, and the last flag is true unless the answer
        /// sets DontGoToNextDialogueNode.
        /// </summary>
        protected override void ClickAction() 
            => _dialogueData.AnswerDialogue(Answer, Answer.Status, !Answer.DontGoToNextDialogueNode);
    }
}
