/*
 * Dev console command that asks the SaveManager singleton to start a new game. It ignores any
 * arguments and always returns OK.
 */
using DevConsole;
using Tools;
using UnityEngine;

namespace SaveSystem
{
    [CreateAssetMenu(menuName = "Scriptables/Dev Commands/New Game")]
    public class NewGameCommand : ConsoleCommand
    {
        public override string Help => "Start a new game.";

        public override int Process(string[] args)
        {
            Singleton<SaveManager>.Instance.StartNewGame();
            return ErrorCodes.OK;
        }
    }
}
