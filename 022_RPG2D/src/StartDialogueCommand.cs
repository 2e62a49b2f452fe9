/*
 * Developer console command that starts a dialogue from a fixed list, using a placeholder NPC. The
 * first argument selects the mode: "random" picks an element at random, "-list" logs every
 * dialogue's asset name, and any other word is matched against those names. When a dialogue is
 * found, the console screen is closed and the NPC dialogue manager starts it. Missing or unmatched
 * arguments return error codes instead.
 */
using Dialogue;
using DevConsole;
using System.Linq;
using System.Text;
using Tools;
using Tools2D.NPC;
using UIFlow;
using UnityEngine;

namespace RPG2D
{
    [CreateAssetMenu(menuName = "Scriptables/Dev Commands/Start Dialogue")]
    public class StartDialogueCommand : ConsoleCommand
    {
        private const string RandomDialogue = "random";
        private const string ListArgument   = "-list";

        [SerializeField]
        [Tooltip("List of dialogue that can be tested by this command")]
        private DialogueNodeData[] _dialoguesTested;
        [SerializeField]
        [Tooltip("NPC used to display the dialogue")]
        private NPCData _dummyNPC;
        [SerializeField]
        private UIScreen _devConsoleScreen;

        public override string Help
        {
            get
            {
                return new StringBuilder()
                    .AppendLine("Start a dialogue with the corresponding tag.")
                    .AppendLine(CommandWord + " " + RandomDialogue + " will start a random dialogue.")
                    .AppendLine(CommandWord + " dialogeName will start the corresponding dialogue.")
                    .AppendLine("To check the list of possible dialogues do: " + CommandWord + " " + ListArgument)
                    .ToString();
            }
        }

        public override int Process(string[] args)
        {
            // A null or empty argument array yields MissingArgument. Only args[0] is read, so
            // extra arguments are ignored.
            if(args.IsNullOrEmpty())
            {
                return ErrorCodes.MissingArgument;
            }

            DialogueNodeData dialogueNodeData;
            if(args[0] == RandomDialogue)
            {
                dialogueNodeData = _dialoguesTested.PickOneRandomElement();
            }
            else if (args[0] == ListArgument)
            {
                // Listing returns OK right away and starts no dialogue.
                Log(GetDialogueList());
                return ErrorCodes.OK;
            }
            else
            {
                dialogueNodeData = GetDialogue(args[0]);
            }

            // An argument such as "foo", when no listed asset is named foo, arrives here as null
            // and yields WrongArgument.
            if(dialogueNodeData == null)
            {
                return ErrorCodes.WrongArgument;
            }

            _devConsoleScreen.Close();
            Singleton<NPCDialogueManager>.Instance.StartDialogueWithNPC(dialogueNodeData, _dummyNPC, false);
            return ErrorCodes.OK;
        }

        private DialogueNodeData GetDialogue(string dialogueName)
        {
            // The comparison is exact and case-sensitive, so "Intro" does not match an asset named
            // "intro".
            return _dialoguesTested.FirstOrDefault(d => d.name == dialogueName);
        }

        private string GetDialogueList()
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendLine("List of dialogues:");
            builder.AppendLine("------------------------");
            foreach(DialogueNodeData d in _dialoguesTested)
            {
                // Each name is indented with a tab and a dash under the header lines.
                builder.AppendLine("\t- " + d.name);
            }
            return builder.ToString();
        }
    }
}
