/*
 * Developer console command that unlocks a minigame in the save holder by key, or lists all keys
 * when given -list. It returns missing argument when there are no arguments and wrong argument for
 * an unknown key.
 */
using DevConsole;
using System.Text;
using Tools;
using UnityEngine;

namespace Minigames
{
    [CreateAssetMenu(menuName = Tools.Constants.ScriptableAssetMenuPath + "Dev Commands/Unlock Minigame")]
    public class UnlockMinigameCommand : ConsoleCommand
    {
        private const string ListArg = "-list";
        [SerializeField] private MinigameDataList _minigames;
        [SerializeField] private MinigameSavedDataHolder _savedMinigameData;

        public override string Help => new StringBuilder()
            .AppendLine("Unlock a given minigame.")
            .AppendLine($"Ex: {CommandWord} key.")
            .AppendLine($"To check the list of minigames do: {CommandWord} {ListArg}")
            .ToString();

        public override int Process(string[] args)
        {
            if (args.IsNullOrEmpty())
            {
                return ErrorCodes.MissingArgument;
            }

            // Only the first argument is read; any others are ignored.
            string name = args[0];

            // The -list check runs before the lookup, so a minigame keyed "-list" cannot be
            // unlocked with this command.
            if (args[0] == ListArg)
            {
                Log(GetMinigames());
                return ErrorCodes.OK;
            }

            MinigameData minigame = _minigames.Get(name);

            if (minigame != null)
            {
                // Uses the default save, so the unlock is written at once and discovery observers
                // are notified. A game that is already unlocked or played stays unchanged, and the
                // command still returns OK.
                _savedMinigameData.UnlockGame(minigame);

                return ErrorCodes.OK;
            }

            return ErrorCodes.WrongArgument;
        }

        private string GetMinigames()
        {
            var builder = new StringBuilder();
            builder.AppendLine("List of minigames:");
            builder.AppendLine("------------------------");

            // Output is a header, a dashed separator, then each key on its own tab-indented line.
            foreach (MinigameData data in _minigames.Value)
            {
                builder.AppendLine($"\t- {data.Key}");
            }

            return builder.ToString();
        }
    }
}
