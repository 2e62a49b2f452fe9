/*
 * Parses a typed console line and dispatches it to the matching command. The string overload trims
 * the input and handles empty input and the bare "help" word. It then splits the line into words,
 * treating double-quoted spans as one word, and passes the first word and the remaining arguments
 * to the second overload. That overload finds the command, answers "-help" itself or runs Process,
 * and logs the outcome.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace DevConsole
{
	public class DeveloperConsole
	{
		private const string HelpCommand = "help";
		private const string HelpForCommandArg = "-help";
		
		private readonly IEnumerable<IConsoleCommand> _commands;

		public DeveloperConsole(IEnumerable<IConsoleCommand> commands)
		{
			_commands = commands;
		}

		public int ProcessCommand(string input)
		{
            input = input.Trim();

			if(string.IsNullOrEmpty(input))
			{
				return ErrorCodes.EmptyInput;
			}
			
			// Only the exact lowercase word "help" lists all commands. Any other line goes through
			// normal parsing.
			if (input == HelpCommand)
			{
				ShowHelp();
				return ErrorCodes.OK;
			}

			var separatedInput = new List<string>();
			var insideString = false;
			var stringBuilder = new StringBuilder();

			// Quote characters are dropped and only toggle grouping. For example, `tp "a b" 3`
			// becomes ["tp","a b","3"]. Unquoted consecutive spaces produce empty tokens, so `tp
			// 3` becomes ["tp","","3"].
			foreach (var character in input)
			{
				if (character == '"')
				{
					insideString = !insideString;
				}
				else if (character == ' ' && !insideString)
				{
					separatedInput.Add(stringBuilder.ToString());
					stringBuilder.Clear();
				}
				else
				{
					stringBuilder.Append(character);
				}
			}

			// Adds the last token, so separatedInput always has at least one element and index 0
			// is safe.
			separatedInput.Add(stringBuilder.ToString());
			
			var commandInput = separatedInput[0];
			var args = separatedInput.Skip(1).ToArray();

			return ProcessCommand(commandInput, args);
		}

		private void ShowHelp()
		{
			var stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("------------------------------------------");
			stringBuilder.AppendLine("Help of Dev Console.");
			stringBuilder.AppendLine("------------------------------------------");
			stringBuilder.AppendLine("For more information about one command, type myCommand -help.");
			stringBuilder.AppendLine("List of commands:");
			
			foreach (var command in _commands)
			{
				stringBuilder.AppendLine("\t- "+command.CommandWord);
			}
			
			Debug.Log(stringBuilder.ToString());
		}

		public int ProcessCommand(string commandInput, string[] args)
		{
			// Uses linear search with case-sensitive string equality. When several commands share
			// a word, the first in the collection wins.
			foreach (var command in _commands)
			{
				if (commandInput.Equals(command.CommandWord))
				{
					// The help text is printed only when "-help" is the sole argument. Passing
					// "-help" together with other arguments goes to Process.
					if (args is {Length: 1} && args[0] == HelpForCommandArg)
					{
						Debug.Log("------------------------------------------");
						Debug.Log("Help for command "+command.CommandWord);
						Debug.Log("------------------------------------------");
						Debug.Log(command.Help);
						return ErrorCodes.OK;
					}
					
					var result = command.Process(args);
					Debug.Log($"Command {command.CommandWord} processed with result {result}");
					return result;
				}
			}
			
			Debug.LogWarning("Couldnt find command "+commandInput);
			return ErrorCodes.UnknownCommand;
		}
	}
}
