/*
 * Lazily created shared instance holding the option for the dialogue hint button, built with true.
 */
using Tools;

namespace Dialogue
{
	public class DialogueOptions
	{
		private static DialogueOptions _instance = null;

		public static DialogueOptions Instance
			=> _instance ?? (_instance = new DialogueOptions());

		public readonly BoolOption DisplayDialogueHintButton;

		public DialogueOptions()
		{
			DisplayDialogueHintButton = new BoolOption("dialogueHintButton", true);
		}
	}
}
