/*
 * Developer console command that unlocks an achievement by key or, given "-list", logs every
 * defined key. Only the first argument is read. Unlocking goes through the save holder, so it
 * fires the unlock event, reaches the platform and saves like an in-game unlock.
 */
using System.Linq;
using System.Text;
using DevConsole;
using Tools;
using UnityEngine;

namespace Achievements
{
    [CreateAssetMenu(menuName = "Scriptables/Dev Commands/Unlock Achievement")]
    internal sealed class UnlockAchievementCommand : ConsoleCommand
    {
        private const string ListArgument = "-list";

        [SerializeField]
        private AchievementSaveDataHolder _savedData;
        [SerializeField]
        private AchievementDataList _achievements;


        public override string Help =>
            new StringBuilder()
                .AppendLine("Complete the achievement with the corresponding key.")
                .AppendLine($"Ex: {CommandWord} key.")
                .AppendLine($"To check the list of objectives do: {CommandWord} {ListArgument}")
                .ToString();


        public override int Process(string[] args)
        {
            if (args.IsNullOrEmpty())
            {
                return ErrorCodes.MissingArgument;
            }

            if (args[0] == ListArgument)
            {
                Debug.Log(GetAchievementList());
                return ErrorCodes.OK;
            }

            var key = args[0];
            // Rejects keys missing from the definition list, so this command never records an
            // unknown key; an empty list rejects every key.
            if (_achievements.Value.All(a => a.Key != key))
            {
                return ErrorCodes.WrongArgument;
            }

            _savedData.Unlock(key);
            
            return ErrorCodes.OK;
        }

        /// <summary>
        /// Writes a header, a divider, then one tab-indented line per key in list order.
        /// </summary>
        private string GetAchievementList()
        {
            var builder = new StringBuilder();
            builder.AppendLine("List of achievements:");
            builder.AppendLine("------------------------");

            foreach (var cat in _achievements.Value)
            {
                builder.AppendLine($"\t- {cat.Key}");
            }

            return builder.ToString();
        }
    }
}
