/*
 * Serializable answer data that picks the follow-up dialogue node from the answer's status and
 * falls back to the primary node when no secondary node is enabled.
 */
using System;
using Tools;
using UnityEngine;

namespace Dialogue
{
    [Serializable]
    public class DialogueAnswer
    {
        [SerializeField] private DialogueAnswerStatus _status = default;
        [SerializeField] private GameText _text = default;
        [SerializeField] private DialogueNodeData _dialogue = default;
        [SerializeField] [Tooltip("Optional field, in case the answer is not correct.")]
        private Optional<DialogueNodeData> _secondaryDialogue = default;
        [SerializeField] private bool _dontGoToNextDialogue = default;

        public bool DontGoToNextDialogueNode => _dontGoToNextDialogue;

        /// <summary>
        /// Only the Wrong status looks at the secondary node. For example, Wrong with the secondary
        /// node disabled returns _dialogue, the same result as Default.
        /// </summary>
        public DialogueNodeData GetNextDialogue(DialogueAnswerStatus status = DialogueAnswerStatus.Default)
        {
            if (status == DialogueAnswerStatus.Wrong)
            {
                if (!_secondaryDialogue.Enabled) return _dialogue;
                return _secondaryDialogue.Value;
            }
            return _dialogue;
        }

        public DialogueNodeData GetSecondaryDialogue()
        {
            // Unlike GetNextDialogue, this returns null instead of the primary node when the
            // secondary node is disabled.
            if (!_secondaryDialogue.Enabled) return null;
            return _secondaryDialogue.Value;
        }

        public GameText GetGameText()
        {
            return _text;
        }

        public DialogueAnswerStatus Status => _status;
    }
}
