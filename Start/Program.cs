// The start: plays the engine's part for the game's first scene. It creates what the scene and its
// assets hold (the save loader with its save-data assets, the play-time recorder, the dev console
// prefab and its command assets), sets their serialized fields, then runs the player loop. Each line
// of standard input is typed into the dev console and submitted, with frames run between lines.
using System;
using Analytics;
using DevConsole;
using ErrorSystem;
using SaveSystem;
using TMPro;
using UnityEngine;

internal static class Program
{
	private const int FramesBetweenLines = 10;

	private static void Main()
	{
		var saveData = SaveDataAssets(out var duration, out var characterName, out var sessions);
		FirstScene(saveData, duration, sessions);
		DevConsolePrefab(characterName, duration, sessions);
		_ = ErrorManager.Instance;
		_ = AnalyticsManager.Instance;

		PlayerLoop.RunFrames(2);
		var input = DevConsoleManager.Instance.GetComponentInChildren<TMP_InputField>(true);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			input.text = line;
			input.onSubmit.Invoke(line);
			PlayerLoop.RunFrames(FramesBetweenLines);
		}
		PlayerLoop.RunFrames(FramesBetweenLines);
		PlayerLoop.Quit();
	}

	private static SaveDataList SaveDataAssets(out GameDurationSavedDataHolder duration,
		out CharacterNameSavedDataHolder characterName, out DailyPlaySessionsSavedDataHolder sessions)
	{
		characterName = SaveData<CharacterNameSavedDataHolder>("characterName", 0);
		characterName.GetDefaultValue().N = "Player";
		var playerId = SaveData<PlayerIdSavedData>("playerId", 0);
		duration = SaveData<GameDurationSavedDataHolder>("gameDuration", 1);
		sessions = SaveData<DailyPlaySessionsSavedDataHolder>("dailyPlaySessions", 1);
		var list = ScriptableObject.CreateInstance<SaveDataList>();
		list.SetValue(new BasicSaveData[] { characterName, playerId, duration, sessions });
		return list;
	}

	private static T SaveData<T>(string fileName, int loadPriority) where T : BasicSaveData
	{
		var asset = ScriptableObject.CreateInstance<T>();
		asset.name = fileName;
		SerializedFields.Set(asset, "_saveFileName", fileName);
		SerializedFields.Set(asset, "_loadPriority", loadPriority);
		return asset;
	}

	private static void FirstScene(SaveDataList saveData, GameDurationSavedDataHolder duration, DailyPlaySessionsSavedDataHolder sessions)
	{
		var save = new GameObject("SaveManager");
		save.SetActive(false);
		SerializedFields.Set(save.AddComponent<SaveManager>(), "_saveDataList", saveData);
		save.AddComponent<GameLoaderOnStart>();
		var recorder = save.AddComponent<GameTimeRecorder>();
		SerializedFields.Set(recorder, "_saveData", duration);
		SerializedFields.Set(recorder, "_autoSave", true);
		SerializedFields.Set(recorder, "_playSessionSavedData", sessions);
		save.AddComponent<DevConsoleInitializer>();
		save.SetActive(true);
	}

	private static void DevConsolePrefab(CharacterNameSavedDataHolder characterName, GameDurationSavedDataHolder duration,
		DailyPlaySessionsSavedDataHolder sessions)
	{
		var playerName = Command<PlayerNameCommand>("playerName");
		SerializedFields.Set(playerName, "_saveData", characterName);
		var loadSave = Command<LoadSaveFolderCommand>("loadSave");
		SerializedFields.Set(loadSave, "_previewSaveElements", new BasicSaveData[] { characterName, duration });
		var playSession = Command<DailyPlaySessionSetterCommand>("playSession");
		SerializedFields.Set(playSession, "_saveData", sessions);

		var prefab = Prefabs.Create("DevConsole");
		var inputField = new GameObject("InputField");
		inputField.transform.SetParent(prefab.transform, false);
		inputField.AddComponent<TMP_InputField>();
		SerializedFields.Set(prefab.AddComponent<DevConsoleManager>(), "_commands",
			new ConsoleCommand[] { Command<NewGameCommand>("newGame"), playerName, loadSave, playSession });
		Resources.Register("Singletons/DevConsole", prefab);
	}

	private static T Command<T>(string word) where T : ConsoleCommand
	{
		var command = ScriptableObject.CreateInstance<T>();
		SerializedFields.Set(command, "_command", word);
		return command;
	}
}
