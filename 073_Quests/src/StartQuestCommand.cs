/*
 * Developer console command that starts quests. The first argument selects the action: "-list"
 * logs every quest key, "all" starts every quest, and any other value is looked up as a quest key.
 * Each path returns an error code from ErrorCodes.
 */
using Tools;
using UnityEngine;
using DevConsole;
using System.Text;
using System.Collections.Generic;
using SaveSystem;

namespace Quests {
    [CreateAssetMenu(menuName = "Scriptables/Dev Commands/Start Quest")]
    public class StartQuestCommand : ConsoleCommand {

        const string ListArg = "-list";
        const string All = "all";

        [SerializeField]
        private QuestArrayDataHolder _gameQuestList;

        [SerializeField]
        private QuestSaveDataHolder _savedQuest;

        public override string Help => new StringBuilder()
                                        .AppendLine("Start the quest with the corresponding key.")
                                        .AppendLine("Ex: " + CommandWord + " key.") 
                                        .AppendLine("To check the list of quests do: " + CommandWord + " -list")
                                        .AppendLine("To start all the quests of the game: " + CommandWord + " all").ToString();

        public override int Process(string[] args)
        {
            // With no arguments, the command returns MissingArgument without doing anything.
            if (args.IsNullOrEmpty()) {
                return ErrorCodes.MissingArgument;
            }

            string key = args[0];

            // These reserved words are compared exactly before any key lookup, so they take
            // precedence over quest keys with the same text. Arguments after the first are
            // ignored.
            if (args[0] == ListArg) { Log(GetQuestList()); return ErrorCodes.OK; }
            if (args[0] == All) return StartAll();

            return StartQuest(key);
        }

        int StartAll() {
            foreach (var g in _gameQuestList.Value) {
                // Every quest in the game list is started with the same true flag that single
                // starts use.
                _savedQuest.StartQuest(g, true);
            }

            return ErrorCodes.OK;
        }

        int StartQuest(string key) {
            var questToStart = _gameQuestList.GetQuest(key);

            // An unknown key returns WrongArgument, and no quest is started.
            if (questToStart == null) {
                return ErrorCodes.WrongArgument;
            }
                
            _savedQuest.StartQuest(questToStart, true);
            return ErrorCodes.OK;
        }

        /// <summary>
        /// Builds a header, a divider and one tab-indented line per quest key, in list order.
        /// </summary>
        string GetQuestList() {
            var sb = new StringBuilder();

            sb.AppendLine("List of quests:");
            sb.AppendLine("------------------------");
            foreach(var q in _gameQuestList.Value) {
                sb.AppendLine("\t- " + q.Key);
            }
            return sb.ToString();
        }
    }
}
