/*
 * Provides a lazily created shared set of dialogue settings, holding one BoolOption built with the
 * key "dialogueHintButton".
 */
using Tools;

namespace Dialogue
{
    public class DialogueOptions
    {

        private static DialogueOptions _instance;

        /// <summary>
        /// Created on first access and reused afterwards; the public constructor still allows
        /// separate instances.
        /// </summary>
        public static DialogueOptions Instance => _instance ?? (_instance = new DialogueOptions());

        public readonly BoolOption DisplayDialogueHintButton;

        public DialogueOptions()
        {
            DisplayDialogueHintButton = new BoolOption("dialogueHintButton", true, false);
        }
    }
}
