/*
 * Checks the dev console's command history. A console is built around a TMP input field with
 * previous and next input actions, lines are submitted through the field's submit event, and each
 * key press runs one frame before the field text is read. The test covers wrapping both ways,
 * keeping only the five newest lines once the console is destroyed, and reloading them into a new
 * console.
 */
using DevConsole;
using TMPro;
using Tools;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace Tests.DevConsole
{
	public class DevConsoleCommandsHistoryTests
	{
		private const string HistoryKey = "devConsoleCommandHistory";

		private sealed class Console
		{
			public GameObject Root;
			public TMP_InputField InputField;
			public InputAction Previous;
			public InputAction Next;

			public void Submit(string line)
			{
				// Setting text does not raise onSubmit, so the event is invoked by hand with the
				// same line.
				InputField.text = line;
				InputField.onSubmit.Invoke(line);
			}

			public string Press(InputAction action)
			{
				PressThisFrame(action);
				PlayerLoop.RunFrame();
				return InputField.text;
			}
		}

		private static Console NewConsole()
		{
			var root = new GameObject("DevConsole");
			// Kept inactive while the handler is added, so its actions are assigned before it is
			// enabled.
			root.SetActive(false);
			var input = new GameObject("InputField");
			input.transform.SetParent(root.transform, false);
			var console = new Console
			{
				Root = root,
				InputField = input.AddComponent<TMP_InputField>(),
				Previous = new InputAction("PreviousCommand"),
				Next = new InputAction("NextCommand")
			};
			var handler = root.AddComponent<DevConsoleCommandsHistoryHandler>();
			SerializedFields.Set(handler, "_previousCommand", console.Previous);
			SerializedFields.Set(handler, "_nextCommand", console.Next);
			root.SetActive(true);
			return console;
		}

		private static void PressThisFrame(InputAction action)
		{
			action.Press();
		}

		[Fact]
		public void HistoryWrapsBothWaysAndItsLastFiveAreSavedToLocalPrefs()
		{
			// Clears any stored history so earlier runs cannot seed this one.
			PlayerPrefs.DeleteKey(HistoryKey);
			var console = NewConsole();
			console.Submit("tp 1 1");
			console.Submit("help");
			console.Submit("tp 2 2");

			Assert.Equal("tp 2 2", console.Press(console.Previous));
			Assert.Equal("help", console.Press(console.Previous));
			Assert.Equal("tp 2 2", console.Press(console.Next));
			// Past the newest, "next" wraps to the oldest; before the oldest, "previous" wraps to the newest.
			Assert.Equal("tp 1 1", console.Press(console.Next));
			Assert.Equal("tp 2 2", console.Press(console.Previous));

			console.Submit("a");
			console.Submit("b");
			console.Submit("c");
			// Destroy takes effect at the end of the frame, hence the frame run before the stored
			// history is read.
			Object.Destroy(console.Root);
			PlayerLoop.RunFrames(1);

			// Six lines were submitted; the oldest, tp 1 1, is dropped and the remaining five are
			// joined with semicolons.
			Assert.Equal("help;tp 2 2;a;b;c", LocalPrefs.Instance.GetString(HistoryKey));

			var reopened = NewConsole();
			Assert.Equal("c", reopened.Press(reopened.Previous));
			// In the reloaded history c is newest and help oldest, so next past c wraps to help.
			Assert.Equal("help", reopened.Press(reopened.Next));
			Object.Destroy(reopened.Root);
			PlayerLoop.RunFrames(1);
		}
	}
}
