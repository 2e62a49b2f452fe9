/*
 * Console command that sets the player's name from its first argument, which also saves it; it
 * returns 5 with no arguments.
 */
using DevConsole;
using UnityEngine;

namespace SaveSystem
{
	[CreateAssetMenu(menuName = "Scriptables/Dev Commands/Player Name")]
	public class PlayerNameCommand : ConsoleCommand
	{
		[SerializeField]
		private CharacterNameSavedDataHolder _saveData;
		
		public override string Help =>
			$"Change the player name.\n" +
			$"Ex: {CommandWord} \"John Doe\"\n" +
			$"Ex: {CommandWord} Jisoo";

		public override int Process(string[] args)
		{
			if(args == null || args.Length == 0) return 5;
			// Any further arguments are ignored.
			var playerName = args[0];
			_saveData.ChangeName(playerName);
			
			
			return 0;
		}
	}
}
