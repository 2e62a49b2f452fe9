/*
 * A developer-console command, created as an asset, that marks quests complete in the save holder,
 * by key, by the save's current quest, or all at once, and can log every quest key. Process reads
 * only args[0] and tests "-list", then "all", then "current" before treating it as a plain key.
 * Key lookups go through QuestArrayDataHolder.GetQuest, so the first quest with a matching key is
 * used. Results are ErrorCodes values.
 */
using System.Text;
using DevConsole;
using Tools;
using UnityEngine;

namespace Quests
{
    [CreateAssetMenu(menuName = "Scriptables/Dev Commands/Complete Quest")]
    public class CompleteQuestCommand : ConsoleCommand
    {
        private const string Current = "current";
        private const string ListArg = "-list";
        private const string All = "all";
        
        [SerializeField] private QuestArrayDataHolder _gameQuestList;
        [SerializeField] private QuestSaveDataHolder _savedQuest;
        
        public override string Help =>
            new StringBuilder()
                .AppendLine("Complete the quest with the corresponding key.")
                .AppendLine("Ex: " + CommandWord + " key.")
                .AppendLine("Can also complete the current quest: " + CommandWord + " " + Current)
                .AppendLine("To check the list of quests do: " + CommandWord + " " + ListArg)
                .AppendLine("To complete all the quests of the game: " + CommandWord + " " + All)
                .ToString();

        public override int Process(string[] args)
        {
            if (args.IsNullOrEmpty())
            {
                return ErrorCodes.MissingArgument;
            }
            string key = args[0];
            if (args[0] == ListArg)
            {
                Log(GetQuestList());
                return ErrorCodes.OK;
            }
            if (args[0] == All)
            {
                return CompleteAllTheQuests();
            }
            // If the save reports no current quest, key stays the literal word "current" and is
            // looked up as an ordinary quest key.
            if (args[0] == Current)
            {
                Quest currentQuest = _savedQuest.GetCurrentQuest();
                if (currentQuest != null)
                {
                    key = currentQuest.Key;
                }
            }
            return CompleteQuest(key);
        }

        /// <summary>
        /// Passes every quest in the game array to the save holder in array order, without checking
        /// whether it is already completed, and always reports OK.
        /// </summary>
        private int CompleteAllTheQuests()
        {
            foreach (Quest quest in _gameQuestList.Value)
            {
                _savedQuest.CompleteQuest(quest);
            }

            return ErrorCodes.OK;
        }

        private int CompleteQuest(string key)
        {
            // Null when no quest in the array has this exact key, which yields WrongArgument.
            Quest quest = _gameQuestList.GetQuest(key);
            if (quest == null)
            {
                return ErrorCodes.WrongArgument;
            }
            _savedQuest.CompleteQuest(quest);
            return ErrorCodes.OK;
        }

        /// <summary>
        /// One tab-indented line per quest key, in array order.
        /// </summary>
        private string GetQuestList()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("List of quests:");
            sb.AppendLine("------------------------");
            foreach (Quest quest in _gameQuestList.Value)
            {
                sb.AppendLine("\t- " + quest.Key);
            }
            return sb.ToString();
        }
    }
}
