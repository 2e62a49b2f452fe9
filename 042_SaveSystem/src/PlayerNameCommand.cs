/*
 * Dev console command that sets the character name from its first argument through
 * CharacterNameSavedDataHolder.ChangeName, which notifies listeners and saves.
 */
using DevConsole;
using UnityEngine;

namespace SaveSystem
{
    [CreateAssetMenu(menuName = "Scriptables/Dev Commands/Player Name")]
    public class PlayerNameCommand : ConsoleCommand
    {
        [SerializeField] private CharacterNameSavedDataHolder _saveData;

        public override string Help =>
            $"Change the player name.\nEx: {CommandWord} \"John Doe\"\nEx: {CommandWord} Nori";

        public override int Process(string[] args)
        {
            if (args == null || args.Length == 0)
            {
                return ErrorCodes.MissingArgument;
            }

            // Only args[0] is used and extra arguments are ignored, so a name with spaces must
            // arrive as a single argument.
            string playerName = args[0];
            _saveData.ChangeName(playerName);

            return ErrorCodes.OK;
        }
    }
}
