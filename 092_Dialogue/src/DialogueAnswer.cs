/*
 * One answer of a dialogue node: its text, a status, and the node to go to next, with an optional
 * other node used when the answer is marked wrong.
 */
using System;
using Tools;
using UnityEngine;

namespace Dialogue
{
	[Serializable]
	public class DialogueAnswer
	{
		[SerializeField] private DialogueAnswerStatus _status;

		[SerializeField] private GameText _text;
		[SerializeField] private DialogueNodeData _dialogue;
		[SerializeField] [Tooltip("Optional field, in case the answer is not correct.")] 
		private Optional<DialogueNodeData> _secondaryDialogue;

		[SerializeField] private bool _dontGoToNextDialogue;

		public bool DontGoToNextDialogueNode => _dontGoToNextDialogue;

		/// <summary>
		/// A Wrong status picks the secondary node if it is enabled, falling back to the main one;
		/// every other status returns the main node.
		/// </summary>
		public DialogueNodeData GetNextDialogue(DialogueAnswerStatus status = DialogueAnswerStatus.Default)
		{
			if (status == DialogueAnswerStatus.Wrong)
			{
				return _secondaryDialogue.Enabled ? _secondaryDialogue.Value : _dialogue;
			}

			return _dialogue;
		}

		public DialogueNodeData GetSecondaryDialogue()
		{
			return _secondaryDialogue.Enabled ? _secondaryDialogue.Value : null;
		}

		public GameText GetGameText()
		{
			return _text;
		}

		public DialogueAnswerStatus Status => _status;
	}
}
