// The start: plays the engine's part for the game's first scene. It creates what the scene and its
// assets hold (the save loader with every save-data asset, the play-time recorder, the managers, the
// dev console prefab with every command asset of the build and the data assets each command reads),
// sets their serialized fields, then runs the player loop. Each line of standard input is typed into
// the dev console and submitted, with frames run between lines.
using System;
using System.Collections.Generic;
using Achievements;
using Analytics;
using DevConsole;
using Dialogue;
using ErrorSystem;
using Inventory;
using Minigames;
using NPCGift;
using Quests;
using RPG2D;
using SaveSystem;
using SceneTools;
using Secrets;
using TMPro;
using Tools;
using Tools2D.NPC;
using Tools2D.Skin;
using Tutorial;
using UIFlow;
using UnityEngine;

internal static class Program
{
	private const int FramesBetweenLines = 10;

	// What the save loader's list, the dev console's command list and its save preview hold: each
	// part below adds its own.
	private static readonly List<BasicSaveData> SaveData = new List<BasicSaveData>();
	private static readonly List<ConsoleCommand> Commands = new List<ConsoleCommand>();
	private static readonly List<BasicSaveData> Previews = new List<BasicSaveData>();

	private static void Main()
	{
		SaveSystemAssets(out var duration, out var sessions);
		AchievementAssets();
		MinigameAssets();
		TutorialAssets();
		NPCGiftAssets();
		TeleportAssets();
		DialogueAssets();
		SkinAssets();
		QuestAssets();
		Save<SecretsSavedDataHolder>("secrets", 0, new SerializableSecretsSavedData());
		Save<SceneTagSaveData>("sceneTag", 0, new SerializableSceneTagSaveData());
		FirstScene(duration, sessions);
		DevConsolePrefab();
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

	private static void SaveSystemAssets(out GameDurationSavedDataHolder duration, out DailyPlaySessionsSavedDataHolder sessions)
	{
		var characterName = Save<CharacterNameSavedDataHolder>("characterName", 0);
		characterName.GetDefaultValue().N = "Player";
		Save<PlayerIdSavedData>("playerId", 0);
		duration = Save<GameDurationSavedDataHolder>("gameDuration", 1);
		sessions = Save<DailyPlaySessionsSavedDataHolder>("dailyPlaySessions", 1);
		Previews.AddRange(new BasicSaveData[] { characterName, duration });

		Command(typeof(NewGameCommand), "newGame");
		Command(typeof(PlayerNameCommand), "playerName", ("_saveData", characterName));
		Command(typeof(DailyPlaySessionSetterCommand), "playSession", ("_saveData", sessions));
	}

	private static void AchievementAssets()
	{
		var achievements = List<AchievementDataList, AchievementData>(Keyed<AchievementData>("first_steps"), Keyed<AchievementData>("night_owl"));
		var saved = Save<AchievementSaveDataHolder>("achievements", 0, new SerializableAchievementData(), ("_gameAchievements", achievements));
		Previews.Add(saved);
		Command(GameType("Achievements.UnlockAchievementCommand"), "unlockAchievement", ("_savedData", saved), ("_achievements", achievements));
	}

	private static void MinigameAssets()
	{
		var minigames = List<MinigameDataList, MinigameData>(Minigame("maze"), Minigame("quiz"));
		var saved = Save<MinigameSavedDataHolder>("minigames", 0, new SerializableMinigameSavedData());
		Previews.Add(saved);
		Command(typeof(UnlockMinigameCommand), "unlockMinigame", ("_minigames", minigames), ("_savedMinigameData", saved));
		Command(typeof(StartMinigameCommand), "startMinigame", ("_minigames", minigames));
		SceneCurtains();
	}

	/// <summary>
	/// A minigame and its scene, loaded over the world when it starts.
	/// </summary>
	private static MinigameData Minigame(string key) =>
		Keyed<MinigameData>(key, ("_scene", Asset<SceneReferenceHolder>(key, ("_path", "Assets/Scenes/" + key + ".unity"), ("_tag", key))));

	/// <summary>
	/// The Resources prefabs the scene loaders cover the screen with: the fading curtain and the loading screen.
	/// </summary>
	private static void SceneCurtains()
	{
		var fader = Prefabs.Create("ScreenFader");
		fader.AddComponent<RectTransform>();
		var animator = fader.AddComponent<UITools.Animation.FadeAnimator>();
		SerializedFields.Set(fader.AddComponent<UITools.Animation.ScreenFader>(), "_fadeAnimator", animator);
		Resources.Register("Singletons/ScreenFader", fader);
		var loading = Prefabs.Create("LoadingScreen");
		var content = new GameObject("Content");
		content.transform.SetParent(loading.transform, false);
		content.SetActive(false);
		SerializedFields.Set(loading.AddComponent<LoadingScreen>(), "_content", content);
		Resources.Register("Singletons/LoadingScreen", loading);
	}

	private static void TutorialAssets()
	{
		var saved = Save<TutorialsSavedDataHolder>("tutorials", 0, new SerializableTutorialsSavedData());
		var manager = Prefabs.Create("TutorialManager");
		SerializedFields.Set(manager.AddComponent<TutorialManager>(), "_tutorialSavedData", saved);
		Resources.Register("Singletons/TutorialManager", manager);
		Command(typeof(TutorialCommand), "tutorial", ("_tutorialList", new[] { NewTutorial("intro", "Welcome!"), NewTutorial("shop", "Buy here.") }));
	}

	private static TutorialData NewTutorial(string key, string text)
	{
		var step = new TutorialStep();
		SerializedFields.Set(step, "_text", GameText.FromText(text));
		return Keyed<TutorialData>(key, ("_steps", new[] { step }));
	}

	/// <summary>
	/// The items and NPCs, the player's inventory (three flowers and a letter at first), the gift save
	/// and an NPC in the scene who takes flowers.
	/// </summary>
	private static void NPCGiftAssets()
	{
		var flower = Keyed<ItemData>("flower");
		var items = List<ItemCatalog, ItemData>(flower, Keyed<ItemData>("letter"));
		var aiko = Keyed<NPCData>("aiko");
		var npcs = List<NPCDataList, NPCData>(aiko, Keyed<NPCData>("ren"));
		var startItems = new SerializableInventoryData
		{
			I = new[] { new SerializableInventoryItem { K = "flower", C = 3 }, new SerializableInventoryItem { K = "letter", C = 1 } }
		};
		var inventory = Save<InventorySaveDataHolder>("inventory", 0, startItems, ("_catalog", items));
		var gifts = Save<NPCGiftSaveData>("npcGifts", 1, new SerializableNPCGiftsData(), ("_giverInventory", inventory));
		Previews.AddRange(new BasicSaveData[] { inventory, gifts });
		Command(GameType("NPCGift.NPCGiftCommand"), "npcGift", ("_gameItems", items), ("_npcs", npcs), ("_saveData", gifts));

		var npc = new GameObject("Aiko");
		npc.SetActive(false);
		var receiver = npc.AddComponent<NPCItemGiftReceiver>();
		SerializedFields.Set(receiver, "_npc", aiko);
		SerializedFields.Set(receiver, "_item", flower);
		SerializedFields.Set(receiver, "_saveData", gifts);
		npc.SetActive(true);
	}

	private static void TeleportAssets()
	{
		_ = new GameObject("Player") { tag = "Player" };
		Command(typeof(TeleportEntityWithTagCommand), "teleport", ("_tag", "Player"));
	}

	/// <summary>
	/// The NPC dialogue manager over the dialogue manager (its name and portrait holders, the info and
	/// interactive dialogue screens), two dialogues and the NPC that speaks them.
	/// </summary>
	private static void DialogueAssets()
	{
		var stack = ScriptableObject.CreateInstance<UIScreenStack>();
		var layer = ScriptableObject.CreateInstance<UIScreenLayer>();
		UIScreen NewScreen(string name) => Asset<UIScreen>(name, ("_layer", layer), ("_stack", stack));

		var manager = new GameObject("DialogueManager");
		manager.SetActive(false);
		var npcManager = manager.AddComponent<NPCDialogueManager>();
		var name = new GameObject("Name").AddComponent<GameTextDataContainer>();
		var portrait = new GameObject("Portrait").AddComponent<ReactiveSpriteDataContainer>();
		name.transform.SetParent(manager.transform, false);
		portrait.transform.SetParent(manager.transform, false);
		SerializedFields.Set(npcManager, "_nameData", name);
		var dialogueData = manager.GetComponent<DialogueDataContainer>();
		SerializedFields.Set(dialogueData, "_currentDialogueData", ScriptableObject.CreateInstance<ReactiveDialogueNodeDataHolder>());
		SerializedFields.Set(dialogueData, "_endDialogueData", ScriptableObject.CreateInstance<ReactiveDialogueNodeDataHolder>());
		var dialogueManager = manager.GetComponent<DialogueManager>();
		SerializedFields.Set(dialogueManager, "_nameData", name);
		SerializedFields.Set(dialogueManager, "_portraitData", portrait);
		SerializedFields.Set(dialogueManager, "_infoDialogueScreen", NewScreen("InfoDialogue"));
		SerializedFields.Set(dialogueManager, "_interactiveDialogueScreen", NewScreen("InteractiveDialogue"));
		manager.SetActive(true);

		var dialogues = new[] { NewDialogue("greeting", "Hello!"), NewDialogue("farewell", "See you.") };
		var guide = Keyed<NPCData>("guide", ("_npcName", GameText.FromText("Guide")));
		Command(typeof(StartDialogueCommand), "startDialogue", ("_dialoguesTested", dialogues), ("_dummyNPC", guide),
			("_devConsoleScreen", NewScreen("DevConsole")));
	}

	private static DialogueNodeData NewDialogue(string name, string text) =>
		Asset<DialogueNodeData>(name, ("_texts", new[] { GameText.FromText(text) }), ("_answers", new DialogueAnswer[0]));

	/// <summary>
	/// One body element (the hat) in its category, two unlockable hats, the unlocks and their badges.
	/// </summary>
	private static void SkinAssets()
	{
		var hat = Keyed<BodyElement>("hat");
		var categories = List<BodyElementsCategories, BodyElementsCategory>(new BodyElementsCategory(hat));
		var unlockables = List<SkinCollectionDataHolder, SkinElementData>(
			Keyed<SkinElementData>("hat_top", ("_bodyElement", hat)), Keyed<SkinElementData>("hat_straw", ("_bodyElement", hat)));
		var available = Asset<AvailableSkinsRuntimeData>("availableSkins", ("_defaultSkins", List<SkinCollectionDataHolder, SkinElementData>()),
			("_unlockableSkins", unlockables), ("_categories", categories));
		var badges = Save<SkinBadgesSavedDataHolder>("skinBadges", 1, new SerializableSkinBadgesSavedData());
		var unlocked = Save<SkinsUnlockedSavedDataHolder>("skinsUnlocked", 0, new SerializableSkinsUnlockedSavedData(),
			("_badges", badges), ("_availableSkins", available));
		Previews.Add(unlocked);
		Command(GameType("Tools2D.Skin.UnlockSkinElementCommand"), "unlockSkin", ("_unlockableSkins", unlockables), ("_unlockedSkins", unlocked));
	}

	/// <summary>
	/// A main quest "intro" (objectives talk, fetch) and an optional one "herbs" (pick), and their save.
	/// </summary>
	private static void QuestAssets()
	{
		var quests = List<QuestArrayDataHolder, Quest>(
			Keyed<Quest>("intro", ("_objectives", new[] { Keyed<QuestObjective>("talk"), Keyed<QuestObjective>("fetch") })),
			Keyed<Quest>("herbs", ("_isOptional", true), ("_objectives", new[] { Keyed<QuestObjective>("pick") })));
		var saved = Save<QuestSaveDataHolder>("quests", 0, new SerializableQuestSaveData(), ("_gameQuestList", quests));
		Previews.Add(saved);
		foreach (var (type, word) in new[] { (typeof(StartQuestCommand), "startQuest"), (typeof(CompleteQuestCommand), "completeQuest"),
			(typeof(CompleteObjectiveCommand), "completeObjective") })
		{
			Command(type, word, ("_gameQuestList", quests), ("_savedQuest", saved));
		}
	}

	private static void FirstScene(GameDurationSavedDataHolder duration, DailyPlaySessionsSavedDataHolder sessions)
	{
		var saveDataList = ScriptableObject.CreateInstance<SaveDataList>();
		saveDataList.SetValue(SaveData.ToArray());
		var save = new GameObject("SaveManager");
		save.SetActive(false);
		SerializedFields.Set(save.AddComponent<SaveManager>(), "_saveDataList", saveDataList);
		save.AddComponent<GameLoaderOnStart>();
		var recorder = save.AddComponent<GameTimeRecorder>();
		SerializedFields.Set(recorder, "_saveData", duration);
		SerializedFields.Set(recorder, "_autoSave", true);
		SerializedFields.Set(recorder, "_playSessionSavedData", sessions);
		save.AddComponent<DevConsoleInitializer>();
		save.SetActive(true);
	}

	private static void DevConsolePrefab()
	{
		Command(typeof(LoadSaveFolderCommand), "loadSave", ("_previewSaveElements", Previews.ToArray()));
		var prefab = Prefabs.Create("DevConsole");
		var inputField = new GameObject("InputField");
		inputField.transform.SetParent(prefab.transform, false);
		inputField.AddComponent<TMP_InputField>();
		SerializedFields.Set(prefab.AddComponent<DevConsoleManager>(), "_commands", Commands.ToArray());
		Resources.Register("Singletons/DevConsole", prefab);
	}

	/// <summary>
	/// A save-data asset, put in the save loader's list.
	/// </summary>
	private static T Save<T>(string fileName, int loadPriority, object defaultValue = null, params (string Field, object Value)[] fields)
		where T : BasicSaveData
	{
		var asset = Asset<T>(fileName, fields);
		SerializedFields.Set(asset, "_saveFileName", fileName);
		SerializedFields.Set(asset, "_loadPriority", loadPriority);
		if (defaultValue != null)
			SerializedFields.Set(asset, "_defaultValue", defaultValue);
		SaveData.Add(asset);
		return asset;
	}

	/// <summary>
	/// A command asset under its command word, put in the dev console's list.
	/// </summary>
	private static void Command(Type type, string word, params (string Field, object Value)[] fields)
	{
		var command = (ConsoleCommand)Asset(type, word, fields);
		SerializedFields.Set(command, "_command", word);
		Commands.Add(command);
	}

	/// <summary>
	/// A data asset found by its key.
	/// </summary>
	private static T Keyed<T>(string key, params (string Field, object Value)[] fields) where T : ScriptableObject
		=> SerializedFields.Set(Asset<T>(key, fields), "_key", key);

	private static TList List<TList, T>(params T[] items) where TList : StaticDataHolder<T[]>
	{
		var list = ScriptableObject.CreateInstance<TList>();
		list.SetValue(items);
		return list;
	}

	private static T Asset<T>(string name, params (string Field, object Value)[] fields) where T : ScriptableObject
		=> (T)Asset(typeof(T), name, fields);

	private static ScriptableObject Asset(Type type, string name, (string Field, object Value)[] fields)
	{
		var asset = ScriptableObject.CreateInstance(type);
		asset.name = name;
		foreach (var (field, value) in fields)
			SerializedFields.Set(asset, field, value);
		return asset;
	}

	/// <summary>
	/// A game type that is internal to its part, named as its asset names it.
	/// </summary>
	private static Type GameType(string fullName) => typeof(ConsoleCommand).Assembly.GetType(fullName, true);
}
