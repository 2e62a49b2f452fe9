/*
 * Console command that starts a new game through the SaveManager singleton and always returns 0.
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
			SaveManager.Instance.StartNewGame();
			return 0;
		}
	}
}
