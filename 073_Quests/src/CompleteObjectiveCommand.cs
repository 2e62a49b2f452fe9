/*
 * A developer-console command, created as an asset, that marks one quest objective complete in the
 * save holder, chosen by key or by the save's current objective, or logs every objective key.
 * Process reads only args[0]: "-list" is tested first, then "current", and anything else is
 * treated as an objective key. The lookup walks the game quest array in order and hands the first
 * matching quest and objective to the save holder. Results are ErrorCodes values.
 */
using System.Text;
using DevConsole;
using Tools;
using UnityEngine;

namespace Quests
{
    [CreateAssetMenu(menuName = "Scriptables/Dev Commands/Complete Objective")]
    public class CompleteObjectiveCommand : ConsoleCommand
    {
        private const string CurrentObjective = "current";
        private const string ListArgument = "-list";
        
        [SerializeField] private QuestArrayDataHolder _gameQuestList;
        [SerializeField] private QuestSaveDataHolder _savedQuest;
        
        public override string Help =>
            new StringBuilder()
                .AppendLine("Complete the objective with the corresponding key.")
                .AppendLine("Ex: " + CommandWord + " key.")
                .AppendLine("Can also complete the current objective: " + CommandWord + " " + CurrentObjective)
                .AppendLine("To check the list of objectives do: " + CommandWord + " " + ListArgument)
                .ToString();

        public override int Process(string[] args)
        {
            if (args.IsNullOrEmpty())
            {
                return ErrorCodes.MissingArgument;
            }
            string key = args[0];
            if (args[0] == ListArgument)
            {
                Log(GetObjectiveList());
                return ErrorCodes.OK;
            }
            // With no current objective, key keeps the literal word "current" and goes through the
            // normal key lookup.
            if (args[0] == CurrentObjective)
            {
                QuestObjective currentObjective = _savedQuest.CurrentObjective.Value;
                if (currentObjective != null)
                {
                    key = currentObjective.Key;
                }
            }
            return CompleteObjective(key);
        }

        private int CompleteObjective(string key)
        {
            // Quests are searched in array order and the first quest owning an objective with this
            // key wins, so the same key in a later quest is never reached.
            foreach (Quest quest in _gameQuestList.Value)
            {
                QuestObjective objective = quest.GetObjective(key);
                if (objective != null)
                {
                    _savedQuest.CompleteObjective(quest, objective);
                    return ErrorCodes.OK;
                }
            }

            // No quest has an objective with this key.
            return ErrorCodes.WrongArgument;
        }

        /// <summary>
        /// Lists objective keys from every quest in array order, one tab-indented line each,
        /// without naming the quest they belong to.
        /// </summary>
        private string GetObjectiveList()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("List of objectives:");
            sb.AppendLine("------------------------");
            foreach (Quest quest in _gameQuestList.Value)
            {
                foreach (QuestObjective objective in quest.GetObjectives())
                {
                    sb.AppendLine("\t- " + objective.Key);
                }
            }
            return sb.ToString();
        }
    }
}
