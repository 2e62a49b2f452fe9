/*
 * Selector that always returns the one configured node, ignoring any context.
 */
using UnityEngine;

namespace Dialogue
{
	public class SingleDialogueSelector : MonoBehaviour, IDialogueSelector
	{
		[SerializeField] private DialogueNodeData _dialogue;

		public DialogueNodeData GetDialogue()
		{
			return _dialogue;
		}
	}
}
