using DevConsole;
using TMPro;
using UnityEngine;

namespace Tests.DevConsole
{
	/// <summary>
	/// Plays the asset side of the dev console: the command assets and the Resources prefab
	/// "Singletons/DevConsole" (a DevConsoleManager with its command list and a TMP_InputField child).
	/// </summary>
	internal static class DevConsolePrefab
	{
		public const string TargetTag = "Player";

		public static TeleportEntityWithTagCommand NewTeleportCommand(string word = "tp")
		{
			var command = ScriptableObject.CreateInstance<TeleportEntityWithTagCommand>();
			SerializedFields.Set(command, "_command", word);
			SerializedFields.Set(command, "_tag", TargetTag);
			return command;
		}

		/// <summary>
		/// Registers a fresh prefab and returns the manager that DevConsoleManager.Instance loads from it.
		/// </summary>
		public static DevConsoleManager Load(params ConsoleCommand[] commands)
		{
			// An instance left by another test is dropped, so that Instance loads this prefab.
			foreach (var manager in Object.FindObjectsOfType<DevConsoleManager>(true))
				Object.DestroyImmediate(manager.transform.root.gameObject);

			// A prefab is not in the scene: it is held under an inactive object, so it never wakes.
			var holder = new GameObject("Prefabs");
			holder.SetActive(false);
			var root = new GameObject("DevConsole");
			root.transform.SetParent(holder.transform, false);
			var input = new GameObject("InputField");
			input.transform.SetParent(root.transform, false);
			input.AddComponent<TMP_InputField>();
			var prefab = root.AddComponent<DevConsoleManager>();
			SerializedFields.Set(prefab, "_commands", commands);
			Resources.Register("Singletons/DevConsole", root);

			return DevConsoleManager.Instance;
		}

		public static void Type(DevConsoleManager manager, string line)
		{
			var inputField = manager.GetComponentInChildren<TMP_InputField>(true);
			inputField.text = line;
			inputField.onSubmit.Invoke(inputField.text);
		}

		public static GameObject NewTarget(Vector3 position)
		{
			var target = new GameObject("Hero") { tag = TargetTag };
			target.transform.position = position;
			return target;
		}
	}
}
