/*
 * Tests for the developer console, driven two ways: through the manager loaded from the registered
 * prefab and its input field, or by building a DeveloperConsole straight from command assets and
 * calling ProcessCommand. Each test makes a teleport command bound to the "Player" tag and, where
 * a move is checked, a tagged target. It then checks the target's position, the returned error
 * code or the captured log lines. Object.Destroy only takes effect once a frame runs, so tests
 * that make a target run one frame after destroying it.
 */
using DevConsole;
using Tests.Tools;
using Tools;
using UnityEngine;
using Xunit;

namespace Tests.DevConsole
{
	public class DevConsoleTests
	{
		/// <summary>
		/// Typing "tp 3 -2" submits the line through the input field's onSubmit. The teleport sets
		/// x and y from the two arguments and keeps z, so the target moves from (0, 0, 5) to (3,
		/// -2, 5). The console logs the command word with the OK code.
		/// </summary>
		[Fact]
		public void TypedCommandLineRunsTheCommandAsset()
		{
			var manager = DevConsolePrefab.Load(DevConsolePrefab.NewTeleportCommand("tp"));
			var hero = DevConsolePrefab.NewTarget(new Vector3(0, 0, 5));

			// Only the log lines written while the line is typed are captured, so the OK message
			// must come from the submit itself.
			var logs = Logs.Capture(() => DevConsolePrefab.Type(manager, "tp 3 -2"));
			PlayerLoop.RunFrames(1);

			Assert.Equal(new Vector3(3, -2, 5), hero.transform.position);
			Assert.Contains($"Command tp processed with result {ErrorCodes.OK}", logs);
			Object.Destroy(hero);
			PlayerLoop.RunFrames(1);
		}

		/// <summary>
		/// A DevConsoleCommandExecuter on a scene object is fired by TriggerOnStart once a frame
		/// runs. It runs its command asset with the preset arguments "-4 7", moving the target from
		/// (1, 1, 0) to (-4, 7, 0) and keeping z.
		/// </summary>
		[Fact]
		public void TriggeredCommandExecuterRunsItsPresetLine()
		{
			var teleport = DevConsolePrefab.NewTeleportCommand("tp");
			DevConsolePrefab.Load(teleport);
			var hero = DevConsolePrefab.NewTarget(new Vector3(1, 1, 0));
			// DevConsoleCommandExecuter is internal to the game: a scene names it, as here by its type name.
			var executerType = typeof(DevConsoleManager).Assembly.GetType("DevConsole.DevConsoleCommandExecuter");
			var trap = new GameObject("Trap");
			var executer = trap.AddComponent(executerType);
			// _command takes the command asset itself, and _args takes only the arguments, without
			// the command word.
			SerializedFields.Set(executer, "_command", teleport);
			SerializedFields.Set(executer, "_args", "-4 7");
			trap.AddComponent<TriggerOnStart>();

			PlayerLoop.RunFrames(1);

			Assert.Equal(new Vector3(-4, 7, 0), hero.transform.position);
			Object.Destroy(hero);
			Object.Destroy(trap);
			PlayerLoop.RunFrames(1);
		}

		/// <summary>
		/// Each case has its own error code. An unknown word gives UnknownCommand, one number where
		/// two are needed gives MissingArgument, and the non-numeric "one" gives WrongArgument.
		/// None of the three calls moves the target from (2, 2, 0).
		/// </summary>
		[Fact]
		public void UnknownCommandAndMissingArgumentGiveTheirErrorCodes()
		{
			var console = new DeveloperConsole(new IConsoleCommand[] { DevConsolePrefab.NewTeleportCommand("tp") });
			var hero = DevConsolePrefab.NewTarget(new Vector3(2, 2, 0));

			// Logs are captured only for this call, so the "Couldnt find command warp" check below
			// concerns the unknown word alone.
			var logs = Logs.Capture(() => Assert.Equal(ErrorCodes.UnknownCommand, console.ProcessCommand("warp 1 1")));
			Assert.Equal(ErrorCodes.MissingArgument, console.ProcessCommand("tp 1"));
			Assert.Equal(ErrorCodes.WrongArgument, console.ProcessCommand("tp one 1"));

			Assert.Contains("Couldnt find command warp", logs);
			Assert.Equal(new Vector3(2, 2, 0), hero.transform.position);
			Object.Destroy(hero);
			PlayerLoop.RunFrames(1);
		}

		/// <summary>
		/// " help " with spaces around it is still the help word. It returns OK and writes exactly
		/// one log line, which lists every command word after a tab and a dash.
		/// </summary>
		[Fact]
		public void HelpListsEveryCommandWord()
		{
			var console = new DeveloperConsole(new IConsoleCommand[]
			{
				DevConsolePrefab.NewTeleportCommand("tp"),
				DevConsolePrefab.NewTeleportCommand("goto")
			});

			int result = -1;
			// result starts at -1 so the OK check proves the lambda really assigned it.
			var logs = Logs.Capture(() => result = console.ProcessCommand(" help "));

			Assert.Equal(ErrorCodes.OK, result);
			var help = Assert.Single(logs);
			Assert.Contains("\t- tp", help);
			Assert.Contains("\t- goto", help);
		}

		/// <summary>
		/// "tp -help" alone logs the command's Help text and returns OK, and the target stays at
		/// (2, 2, 0) because nothing runs.
		/// </summary>
		[Fact]
		public void DashHelpPrintsTheCommandHelpAndRunsNothing()
		{
			var teleport = DevConsolePrefab.NewTeleportCommand("tp");
			var console = new DeveloperConsole(new IConsoleCommand[] { teleport });
			var hero = DevConsolePrefab.NewTarget(new Vector3(2, 2, 0));

			int result = -1;
			var logs = Logs.Capture(() => result = console.ProcessCommand("tp -help"));

			Assert.Equal(ErrorCodes.OK, result);
			Assert.Contains(teleport.Help, logs);
			Assert.Equal(new Vector3(2, 2, 0), hero.transform.position);
			// "-help" among other arguments is an argument like any other.
			Assert.Equal(ErrorCodes.WrongArgument, console.ProcessCommand("tp -help 1"));
			Object.Destroy(hero);
			PlayerLoop.RunFrames(1);
		}

		/// <summary>
		/// Double quotes join the words between them into one argument and are not kept in it.
		/// Quoting each number on its own gives two arguments, 6 and 8, and moves the target from
		/// zero to (6, 8, 0).
		/// </summary>
		[Fact]
		public void QuotesGroupWordsIntoOneArgumentAndAreDropped()
		{
			var console = new DeveloperConsole(new IConsoleCommand[] { DevConsolePrefab.NewTeleportCommand("tp") });
			var hero = DevConsolePrefab.NewTarget(Vector3.zero);

			// "6 8" is one argument, so the second is missing.
			Assert.Equal(ErrorCodes.MissingArgument, console.ProcessCommand("tp \"6 8\""));
			Assert.Equal(ErrorCodes.OK, console.ProcessCommand("tp \"6\" \"8\""));

			Assert.Equal(new Vector3(6, 8, 0), hero.transform.position);
			Object.Destroy(hero);
			PlayerLoop.RunFrames(1);
		}

		/// <summary>
		/// Blank input gives EmptyInput. Words are case-sensitive, so "TP" is unknown. "help"
		/// followed by an argument is not the help command and is reported as an unknown word.
		/// </summary>
		[Fact]
		public void WordsMatchExactlyAndBlankInputIsEmpty()
		{
			var console = new DeveloperConsole(new IConsoleCommand[] { DevConsolePrefab.NewTeleportCommand("tp") });

			Assert.Equal(ErrorCodes.EmptyInput, console.ProcessCommand("   "));
			Assert.Equal(ErrorCodes.UnknownCommand, console.ProcessCommand("TP 1 1"));
			Assert.Equal(ErrorCodes.UnknownCommand, console.ProcessCommand("help me"));
		}
	}
}
