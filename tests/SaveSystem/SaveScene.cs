using System;
using System.Collections.Generic;
using System.IO;
using DevConsole;
using SaveSystem;
using Tools;
using UnityEngine;

namespace Tests.SaveSystem
{
	/// <summary>
	/// What the first scene and the save assets hold for the save jobs: the save-data assets, their
	/// list and the SaveManager with its loader, over a persistent data folder of its own. A new
	/// scene on the same folder is the next start of the game.
	/// </summary>
	internal sealed class SaveScene : IDisposable
	{
		public readonly string DataPath;
		public readonly GameDurationSavedDataHolder Duration;
		public readonly CharacterNameSavedDataHolder Name;
		public readonly DailyPlaySessionsSavedDataHolder Sessions;
		public readonly PlayerIdSavedData PlayerId;
		public readonly SaveDataList List;
		public SaveManager Manager { get; private set; }

		private readonly List<GameObject> _objects = new List<GameObject>();

		public SaveScene(string dataPath = null)
		{
			DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "save042-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(DataPath);
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
			// A start of the program: no save storage is chosen yet.
			SaveStorage.ResetToDefault();

			Duration = NewSaveData<GameDurationSavedDataHolder>("duration", 1, new SerializableGameDurationSavedData());
			Name = NewSaveData<CharacterNameSavedDataHolder>("name", 0, new SerializableCharacterNameSavedData { N = "Player" });
			Sessions = NewSaveData<DailyPlaySessionsSavedDataHolder>("sessions", 2, new SerializableDailyPlaySessionSavedData());
			PlayerId = NewSaveData<PlayerIdSavedData>("id", 0, new SerializablePlayerIdSavedData());
			List = ScriptableObject.CreateInstance<SaveDataList>();
			List.SetValue(new BasicSaveData[] { Duration, Name, Sessions, PlayerId });
		}

		public static T NewSaveData<T>(string fileName, int loadPriority, object defaultValue) where T : BasicSaveData
		{
			var saveData = ScriptableObject.CreateInstance<T>();
			SerializedFields.Set(saveData, "_saveFileName", fileName);
			SerializedFields.Set(saveData, "_loadPriority", loadPriority);
			SerializedFields.Set(saveData, "_defaultValue", defaultValue);
			return saveData;
		}

		public static T NewCommand<T>(string word) where T : ConsoleCommand
		{
			var command = ScriptableObject.CreateInstance<T>();
			SerializedFields.Set(command, "_command", word);
			return command;
		}

		public GameObject NewObject(string name, bool active = true)
		{
			var gameObject = new GameObject(name);
			gameObject.SetActive(active);
			_objects.Add(gameObject);
			return gameObject;
		}

		/// <summary>
		/// The scene's save objects, then the frame that runs their Start: the loader loads.
		/// </summary>
		public SaveManager Start(BaseVersioning versioning = null, BaseSaveIntegrityChecker integrityChecker = null)
		{
			var save = NewObject("Save");
			Manager = save.AddComponent<SaveManager>();
			SerializedFields.Set(Manager, "_saveDataList", List);
			SerializedFields.Set(Manager, "_versioning", versioning);
			SerializedFields.Set(Manager, "_integrityChecker", integrityChecker);
			save.AddComponent<GameLoaderOnStart>();
			PlayerLoop.RunFrames(1);
			return Manager;
		}

		public string CurrentSlot => Name.GetCurrentSaveDirectory();

		public string SlotFolder(string slot) => Path.Combine(DataPath, "Save", slot);

		public void Dispose()
		{
			foreach (var gameObject in _objects)
			{
				UnityEngine.Object.Destroy(gameObject);
			}
			PlayerLoop.RunFrames(1);
		}
	}
}
