/*
 * Developer console command that unlocks an achievement by key or logs every known key. Process
 * returns 0 on success, 5 when given no arguments, and 1 when the key matches no asset in the
 * list. Only the first argument is read.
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

        public override string Help
            => new StringBuilder()
                .AppendLine("Complete the achievement with the corresponding key.")
                .AppendLine("Ex: " + CommandWord + " key.")
                .AppendLine("To check the list of objectives do: " + CommandWord + " -list")
                .ToString();

        public override int Process(string[] args)
        {
            if (args.IsNullOrEmpty())
                return 5;

            if (args[0] == ListArgument)
            {
                Debug.Log(GetAchievementList());
                return 0;
            }

            var key = args[0];
            // Checking the list first keeps Unlock(string) from storing a key with no asset, which
            // it would otherwise add without firing the event or telling the platform.
            if (_achievements.Value.All(a => a.Key != key))
                return 1;

            // Uses the normal unlock path, so the event, the platform mark and the save all
            // happen, and an already unlocked key is ignored.
            _savedData.Unlock(key);

            return 0;
        }

        /// <summary>
        /// One tab-indented line per key in list order, under a header.
        /// </summary>
        private string GetAchievementList()
        {
            var sb = new StringBuilder();
            sb.AppendLine("List of achievements:");
            sb.AppendLine("------------------------");
            foreach (var achievement in _achievements.Value)
                sb.AppendLine("\t- " + achievement.Key);

            return sb.ToString();
        }
    }
}
