/*
 * Button that, on click, asks the parent DialogueDataContainer to continue the dialogue or end it.
 */
using UITools;
using UnityEngine;

namespace Dialogue.Views {
    public class ContinueDialogueButton : BasicButton {
        private DialogueDataContainer _dialogueData;

        private void Awake() => _dialogueData = GetComponentInParent<DialogueDataContainer>();

        protected override void ClickAction() => _dialogueData.ContinueOrEndDialogue();

    }
}
