/*
 * Dev console command that back-fills daily play sessions from a given yyyyMMdd date up to today.
 * It passes its first argument to DailyPlaySessionsSavedDataHolder.AppendFromDate, which saves as
 * well.
 */
using System.Text;
using DevConsole;
using Tools;
using UnityEngine;

namespace SaveSystem
{
    [CreateAssetMenu(menuName = "Scriptables/Dev Commands/Daily Play Session Setter")]
    public class DailyPlaySessionSetterCommand : ConsoleCommand
    {
        [SerializeField] private DailyPlaySessionsSavedDataHolder _saveData;

        public override string Help =>
            new StringBuilder()
                .AppendLine("Set a daily playsession from the given date.")
                .AppendLine($"Ex: {CommandWord} 20260801")
                .ToString();

        public override int Process(string[] args)
        {
            if (args.IsNullOrEmpty())
            {
                return ErrorCodes.MissingArgument;
            }

            string day = args[0];
            // This only checks that the text parses as an int. A numeric string that is not a real
            // yyyyMMdd date, such as 20261340, passes here and reaches the exact date parse in
            // AppendFromDate.
            var isNumber = int.TryParse(day, out _);
            if (!isNumber)
            {
                return ErrorCodes.WrongArgument;
            }

            _saveData.AppendFromDate(day);
            return ErrorCodes.OK;
        }
    }
}
