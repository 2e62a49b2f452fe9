// The start: plays the engine's part for the game's first scene. It creates what the scene and its
// assets hold (the save loader with every save-data asset, the play-time recorder, the managers, the
// dev console prefab with every command asset of the build and the data assets each command reads),
// sets their serialized fields, then runs the player loop. Each line of standard input is typed into
// the dev console and submitted, with frames run between lines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Achievements;
using Analytics;
using Badges;
using Changelog;
using DevConsole;
using Dialogue;
using ErrorSystem;
using Inventory;
using Localization;
using Main;
using Minigames;
using NPCGift;
using PlayFabHelper;
using Quests;
using Ralvizo;
using RPG2D;
using SaveSystem;
using SceneTools;
using Secrets;
using TMPro;
using Tools;
using Tools2D;
using Tools2D.NPC;
using Tools2D.PassengerCarrier;
using Tools2D.Skin;
using Tutorial;
using UIFlow;
using UnityEngine;

/// <summary>
/// Builds every asset the first scene depends on, in a fixed order, and hands each one its
/// serialized fields. It then runs the player loop and feeds standard input to the dev console.
/// Shared lists collect the saves, commands and previews as each part adds its own, and later parts
/// read earlier parts' assets back out of them.
/// </summary>
internal static class Program
{
	/// <summary>
	/// Frames run after each submitted line, and once more after input ends, so work a command
	/// starts can progress before the next line arrives.
	/// </summary>
	private const int FramesBetweenLines = 10;

	// What the save loader's list, the dev console's command list and its save preview hold: each
	// part below adds its own.
	private static readonly List<BasicSaveData> SaveData = new List<BasicSaveData>();
	/// <summary>
	/// DevConsolePrefab copies this list into the console's _commands array, so a command created
	/// after that call would not reach the console.
	/// </summary>
	private static readonly List<ConsoleCommand> Commands = new List<ConsoleCommand>();
	/// <summary>
	/// These are read once by DevConsolePrefab into the loadSave command's _previewSaveElements, so
	/// previews added after that call are not shown.
	/// </summary>
	private static readonly List<BasicSaveData> Previews = new List<BasicSaveData>();
	/// <summary>
	/// Set by SaveCareAssets and read by FirstScene, so SaveCareAssets must run first or the
	/// SaveManager gets null.
	/// </summary>
	private static SaveVersioning _versioning;
	/// <summary>
	/// Like _versioning, this is set by SaveCareAssets before FirstScene hands it to the
	/// SaveManager.
	/// </summary>
	private static SaveIntegrityChecker _integrityChecker;

	/// <summary>
	/// The call order is load-bearing. Later parts read assets that earlier parts put in SaveData
	/// and Commands through Saved&lt;T&gt; and Commands.OfType. FirstScene freezes the save list.
	/// DevConsolePrefab freezes the command and preview lists.
	/// </summary>
	private static void Main()
	{
		// The play-time saves are returned rather than looked up so FirstScene can give them to
		// the GameTimeRecorder.
		SaveSystemAssets(out var duration, out var sessions);
		AchievementAssets();
		MinigameAssets();
		TutorialAssets();
		NPCGiftAssets();
		TeleportAssets();
		DialogueAssets();
		SkinAssets();
		QuestAssets();
		// The secrets and scene-tag saves need no fields. The scene-tag save is later given to the
		// scene loader and to the unlock commands through Saved<SceneTagSaveData>.
		Save<SecretsSavedDataHolder>("secrets", 0, new SerializableSecretsSavedData());
		Save<SceneTagSaveData>("sceneTag", 0, new SerializableSceneTagSaveData());
		// Must follow SkinAssets: the skin save reads _availableSkins from the unlocked-skins
		// save, and also takes the skin-badges save.
		GameSaveAssets();
		// Must follow GameSaveAssets: it reads back the lessons, learning-words, furigana, words
		// and conjugation saves created there.
		GameDataTables();
		// Uses the changelog and badges saves from GameSaveAssets, the inventory catalog, and the
		// single UnlockMinigameCommand, so those must already exist.
		SaveCareAssets();
		// After this call, SaveData is copied into the SaveManager's list, so no later part calls
		// Save or EmptySave.
		FirstScene(duration, sessions);
		// Needs the verb and adjective tables built by GameDataTables. It calls
		// SaveManager.Instance, so it comes after FirstScene has created the SaveManager object.
		GameUnlockCommands();
		// Runs last because it snapshots both Commands and Previews.
		DevConsolePrefab();
		// Only the Instance getters are read here; their values are discarded.
		_ = ErrorManager.Instance;
		_ = AnalyticsManager.Instance;

		// Two frames run before the console's input field is looked up and the first line is read.
		PlayerLoop.RunFrames(2);
		// Passing true also searches inactive children, so the field is found even while the
		// console is hidden.
		var input = DevConsoleManager.Instance.GetComponentInChildren<TMP_InputField>(true);
		string line;
		// ReadLine returns null only at end of input. Empty lines are still echoed and submitted.
		while ((line = Console.ReadLine()) != null)
		{
			// Echoing each line with "> " lets the output show every command next to what it
			// logged.
			Console.WriteLine("> " + line);
			// The text is set before onSubmit is invoked, so listeners that read input.text and
			// listeners that use the argument both see the line.
			input.text = line;
			// As the engine's input module does, an exception thrown by a command is logged and the game goes on.
			try { input.onSubmit.Invoke(line); }
			catch (Exception e) { Debug.LogException(e); }
			PlayerLoop.RunFrames(FramesBetweenLines);
		}
		// One last batch of frames lets the final command's effects finish before the loop quits.
		PlayerLoop.RunFrames(FramesBetweenLines);
		PlayerLoop.Quit();
	}

	private static void SaveSystemAssets(out GameDurationSavedDataHolder duration, out DailyPlaySessionsSavedDataHolder sessions)
	{
		// The character-name save gets no default object from this code. Its own default's N field
		// is set to "Player".
		var characterName = Save<CharacterNameSavedDataHolder>("characterName", 0);
		characterName.GetDefaultValue().N = "Player";
		Save<PlayerIdSavedData>("playerId", 0);
		// The duration and daily-session saves take load priority 1; the other saves in this part
		// take 0.
		duration = Save<GameDurationSavedDataHolder>("gameDuration", 1);
		sessions = Save<DailyPlaySessionsSavedDataHolder>("dailyPlaySessions", 1);
		// Only the name and duration are previewed; the player id and sessions are not.
		Previews.AddRange(new BasicSaveData[] { characterName, duration });

		Command(typeof(NewGameCommand), "newGame");
		Command(typeof(PlayerNameCommand), "playerName", ("_saveData", characterName));
		Command(typeof(DailyPlaySessionSetterCommand), "playSession", ("_saveData", sessions));
	}

	private static void AchievementAssets()
	{
		// The same list instance goes to both the save and the command, so an unlock resolves
		// against the achievements the save knows.
		var achievements = List<AchievementDataList, AchievementData>(Keyed<AchievementData>("first_steps"), Keyed<AchievementData>("night_owl"));
		var saved = Save<AchievementSaveDataHolder>("achievements", 0, new SerializableAchievementData(), ("_gameAchievements", achievements));
		Previews.Add(saved);
		// Looked up by name through GameType because the command type is internal to its assembly.
		Command(GameType("Achievements.UnlockAchievementCommand"), "unlockAchievement", ("_savedData", saved), ("_achievements", achievements));
	}

	private static void MinigameAssets()
	{
		// Each minigame carries a scene asset whose path and tag are both built from its key. For
		// example, "maze" gets "Assets/Scenes/maze.unity" and tag "maze".
		var minigames = List<MinigameDataList, MinigameData>(Minigame("maze"), Minigame("quiz"));
		var saved = Save<MinigameSavedDataHolder>("minigames", 0, new SerializableMinigameSavedData());
		Previews.Add(saved);
		// The unlock command is given the minigame list and the save. Later, SaveCareAssets and
		// GameUnlockCommands take the list back from this command.
		Command(typeof(UnlockMinigameCommand), "unlockMinigame", ("_minigames", minigames), ("_savedMinigameData", saved));
		Command(typeof(StartMinigameCommand), "startMinigame", ("_minigames", minigames));
		// The scene loaders used when a minigame starts find their curtains under Resources, so
		// these prefabs are registered here.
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
		// A RectTransform is added first, since the fader is a UI object.
		var fader = Prefabs.Create("ScreenFader");
		fader.AddComponent<RectTransform>();
		var animator = fader.AddComponent<UITools.Animation.FadeAnimator>();
		// The ScreenFader's _fadeAnimator points at the FadeAnimator on the same prefab.
		SerializedFields.Set(fader.AddComponent<UITools.Animation.ScreenFader>(), "_fadeAnimator", animator);
		Resources.Register("Singletons/ScreenFader", fader);
		var loading = Prefabs.Create("LoadingScreen");
		var content = new GameObject("Content");
		content.transform.SetParent(loading.transform, false);
		// The loading screen's Content child starts inactive on the prefab.
		content.SetActive(false);
		SerializedFields.Set(loading.AddComponent<LoadingScreen>(), "_content", content);
		Resources.Register("Singletons/LoadingScreen", loading);
	}

	private static void TutorialAssets()
	{
		var saved = Save<TutorialsSavedDataHolder>("tutorials", 0, new SerializableTutorialsSavedData());
		// The tutorial manager is a Resources prefab under "Singletons/", like the curtains and
		// the console, and it shares the tutorials save.
		var manager = Prefabs.Create("TutorialManager");
		SerializedFields.Set(manager.AddComponent<TutorialManager>(), "_tutorialSavedData", saved);
		Resources.Register("Singletons/TutorialManager", manager);
		// The list is a plain array held only by the command. GameUnlockCommands reads its first
		// element back for Tokyo.
		Command(typeof(TutorialCommand), "tutorial", ("_tutorialList", new[] { NewTutorial("intro", "Welcome!"), NewTutorial("shop", "Buy here.") }));
	}

	private static TutorialData NewTutorial(string key, string text)
	{
		var step = new TutorialStep();
		// Each tutorial has a single step with one text.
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
		// Aiko is both in the NPC list and the receiver's _npc, so gifts counted by the command
		// and by the receiver concern the same asset.
		var aiko = Keyed<NPCData>("aiko");
		var npcs = List<NPCDataList, NPCData>(aiko, Keyed<NPCData>("ren"));
		var startItems = new SerializableInventoryData
		{
			I = new[] { new SerializableInventoryItem { K = "flower", C = 3 }, new SerializableInventoryItem { K = "letter", C = 1 } }
		};
		// The inventory starts with a default of three flowers and one letter, and its _catalog is
		// the item list the gift command also uses.
		var inventory = Save<InventorySaveDataHolder>("inventory", 0, startItems, ("_catalog", items));
		// The gift save loads at priority 1 and takes items from the inventory save through
		// _giverInventory.
		var gifts = Save<NPCGiftSaveData>("npcGifts", 1, new SerializableNPCGiftsData(), ("_giverInventory", inventory));
		Previews.AddRange(new BasicSaveData[] { inventory, gifts });
		Command(GameType("NPCGift.NPCGiftCommand"), "npcGift", ("_gameItems", items), ("_npcs", npcs), ("_saveData", gifts));

		var npc = new GameObject("Aiko");
		// The object is inactive while its fields are set. Unity defers Awake of components added
		// to an inactive object until it becomes active, so the receiver wakes with every field in
		// place.
		npc.SetActive(false);
		var receiver = npc.AddComponent<NPCItemGiftReceiver>();
		SerializedFields.Set(receiver, "_npc", aiko);
		SerializedFields.Set(receiver, "_item", flower);
		SerializedFields.Set(receiver, "_saveData", gifts);
		npc.SetActive(true);
	}

	private static void TeleportAssets()
	{
		// The object is found only by its tag, which the teleport command is given as _tag. The
		// reference is discarded.
		_ = new GameObject("Player") { tag = "Player" };
		Command(typeof(TeleportEntityWithTagCommand), "teleport", ("_tag", "Player"));
	}

	/// <summary>
	/// The NPC dialogue manager over the dialogue manager (its name and portrait holders, the info and
	/// interactive dialogue screens), two dialogues and the NPC that speaks them.
	/// </summary>
	private static void DialogueAssets()
	{
		// Every screen made by NewScreen shares this one stack and one layer.
		var stack = ScriptableObject.CreateInstance<UIScreenStack>();
		var layer = ScriptableObject.CreateInstance<UIScreenLayer>();
		UIScreen NewScreen(string name) => Asset<UIScreen>(name, ("_layer", layer), ("_stack", stack));

		var manager = new GameObject("DialogueManager");
		// The manager stays inactive until all fields below are set, so its components' Awake runs
		// after the wiring.
		manager.SetActive(false);
		var npcManager = manager.AddComponent<NPCDialogueManager>();
		var name = new GameObject("Name").AddComponent<GameTextDataContainer>();
		var portrait = new GameObject("Portrait").AddComponent<ReactiveSpriteDataContainer>();
		name.transform.SetParent(manager.transform, false);
		portrait.transform.SetParent(manager.transform, false);
		SerializedFields.Set(npcManager, "_nameData", name);
		// DialogueDataContainer and DialogueManager are fetched, not added. The code relies on
		// adding NPCDialogueManager having put them on the object.
		var dialogueData = manager.GetComponent<DialogueDataContainer>();
		// The current-node and end-node holders are separate instances.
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
		// The dialogue command also gets its own DevConsole screen in the shared stack and layer.
		Command(typeof(StartDialogueCommand), "startDialogue", ("_dialoguesTested", dialogues), ("_dummyNPC", guide),
			("_devConsoleScreen", NewScreen("DevConsole")));
	}

	/// <summary>
	/// Each dialogue node has one text and an empty answers array rather than null.
	/// </summary>
	private static DialogueNodeData NewDialogue(string name, string text) =>
		Asset<DialogueNodeData>(name, ("_texts", new[] { GameText.FromText(text) }), ("_answers", new DialogueAnswer[0]));

	/// <summary>
	/// One body element (the hat) in its category, two unlockable hats, the unlocks and their badges.
	/// </summary>
	private static void SkinAssets()
	{
		var hat = Keyed<BodyElement>("hat");
		// One category holding the single hat element.
		var categories = List<BodyElementsCategories, BodyElementsCategory>(new BodyElementsCategory(hat));
		var unlockables = List<SkinCollectionDataHolder, SkinElementData>(
			Keyed<SkinElementData>("hat_top", ("_bodyElement", hat)), Keyed<SkinElementData>("hat_straw", ("_bodyElement", hat)));
		// There are no default skins, and the same unlockable list serves as both the unlockable
		// and the full collection.
		var available = Asset<AvailableSkinsRuntimeData>("availableSkins", ("_defaultSkins", List<SkinCollectionDataHolder, SkinElementData>()),
			("_unlockableSkins", unlockables), ("_allSkinsCollection", unlockables), ("_categories", categories));
		// The badges save loads at priority 1; the unlocked-skins save, at 0, references it.
		var badges = Save<SkinBadgesSavedDataHolder>("skinBadges", 1, new SerializableSkinBadgesSavedData());
		// GameSaveAssets and GameUnlockCommands later read _availableSkins and its
		// _unlockableSkins back from this save.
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
		// All three quest commands share the same quest list and save, so a quest started by one
		// is seen by the others.
		foreach (var (type, word) in new[] { (typeof(StartQuestCommand), "startQuest"), (typeof(CompleteQuestCommand), "completeQuest"),
			(typeof(CompleteObjectiveCommand), "completeObjective") })
		{
			Command(type, word, ("_gameQuestList", quests), ("_savedQuest", saved));
		}
	}

	/// <summary>
	/// The game's data tables (081_CYRENO/Data, next to the program), each in its asset as the editor
	/// import fills it, and the first scene's WordsDataInitializer with the dictionaries it loads; the
	/// dictionaries' singleton container beside it. The English meanings are read, French when chosen.
	/// </summary>
	private static void GameDataTables()
	{
		// Each language's key and display name become its fields, and the display name is also the
		// asset name.
		Language Lang(string key, string name) => Asset<Language>(name, ("_key", key), ("_displayName", name));
		var (english, french) = (Lang("en", "English"), Lang("fr", "French"));
		var languages = Asset<LanguageList>("languages", ("_languages", new[] { english, french }), ("_defaultLanguage", english));
		// The current-language variable starts on English. Localized tables read it to choose
		// their column.
		var language = ScriptableObject.CreateInstance<LanguageVariable>();
		language.SetValue(english);
		// Builds a table asset from a tab-separated file. For example, a header "Key\tMeaning"
		// yields columns ["Meaning"], _header ["Key","Meaning"], and one header entry mapping
		// "Meaning" to itself.
		T Table<T>(string file, string localizedKey, params (string Field, object Value)[] fields) where T : CSVDictionaryData
		{
			// Files are looked up beside the running program, not relative to the working
			// directory.
			string path = Path.Combine(AppContext.BaseDirectory, "081_CYRENO", "Data", file);
			// First() throws on an empty file, and a missing file throws from File.ReadLines.
			var columns = File.ReadLines(path).First().Split('\t').Skip(1).ToArray();
			var (header, keys, rows) = CSVReaderUtils.LoadKeyContentDataCSV(path, '\t', "Key", columns);
			// The caller's fields are applied first and the table fields after, so a same-named
			// pair from the caller would be overwritten.
			var table = Asset<T>(file, fields.Concat(new (string, object)[] { ("_header", header.Split('\t')), ("_keys", keys), ("_content", rows),
				("_keyHeader", "Key"), ("_headers", columns.Select(c => new CSVDictionaryData.DictionaryHeader { Key = c, Value = c })) }).ToArray());
			// Only localized tables get the languages, the current-language variable, and one
			// localized header. That header maps localizedKey to the column "English" for English
			// and "French" for French.
			if (localizedKey != null)
				SerializedFields.Set(SerializedFields.Set(SerializedFields.Set(table, "_languages", languages), "_currentLanguage", language), "_localizedHeaders",
					new[] { new CSVLocalizedDictionaryData.LocalizedHeader { Key = localizedKey, Values = new[] { (english, "English"), (french, "French") }
						.Select(l => new CSVLocalizedDictionaryData.LocalizedValue { Language = l.Item1, Value = l.Item2 }).ToArray() } });
			return table;
		}
		// The lesson list, word dictionary and saves are those of the save loader's list (GameSaveAssets).
		var lessonSaves = Saved<LessonsSavedDataHolder>();
		// This is the same LessonDataList that GameSaveAssets gave the lessons save, so appending
		// here extends every holder's list.
		var lessons = (LessonDataList)SerializedFields.Get(lessonSaves, "_gameLessons");
		// Appends four word lessons named from each pair. For example, (1,2) becomes "p1g2" with
		// prefecture 1 and group 2; GameUnlockCommands selects places' lessons by these names.
		lessons.SetValue(lessons.Value.Concat(new[] { (1, 1), (1, 2), (2, 1), (2, 2) }
			.Select(l => Asset<WordLessonData>($"p{l.Item1}g{l.Item2}", ("_prefecture", l.Item1), ("_group", l.Item2)))).ToArray());
		// The word dictionary is reached through the learning-words save, so it is the instance
		// GameSaveAssets created, not a new one.
		var words = (JapaneseWordDictionary)SerializedFields.Get(Saved<LearningWordsSaveDataHolder>(), "_wordDictionary");
		var furigana = Saved<FuriganaSaveDataHolder>();
		// The tags 'v' and 'a' match the dictionaryTag values passed to Conjugable below.
		var verbs = Asset<ConjugableDictionaryVariable>("verbs", ("_dictionaryTag", 'v'), ("_audioResourcesFolder", "Assets/Audio/Verbs"));
		var adjectives = Asset<ConjugableDictionaryVariable>("adjectives", ("_dictionaryTag", 'a'), ("_audioResourcesFolder", "Assets/Audio/Adjectives"));
		var tag = Asset<WordTagData>("Informal", ("_key", "Informal"));
		var wordTable = Table<DictionaryData>("words.tsv", "Meaning", ("_informalTag", tag), ("_images", Asset<DictionaryEntryImagesData>("images")),
			("_tags", List<WordTagDataList, WordTagData>(tag)), ("_gameLessons", lessons), ("_adjectives", adjectives), ("_verbs", verbs), ("_furiganaSaveData", furigana));
		// The dictionary reads its entries from the word table.
		SerializedFields.Set(words, "_source", wordTable);
		// Each form the verb and adjective tables name, on a conjugation form whose tag is the letter of its
		// name and "v" or "a" ("bv" the polite verb, "kv" its te form), "z" the dictionary form of both.
		var formData = new Dictionary<string, ConjugationFormData>();
		string letters = "dictionary:z nonpastplainpositive:a nonpastpolitepositive:b nonpastpolitenegative:c nonpastplainnegative:d "
			+ "nonpastpolitenegativecasual:e stem:f volitionalpolitepositive:g pastpolitepositive:h pastplainpositive:i te:k noun:n "
			+ "nonpastplainnegativecol:dc nonpastpolitenegativecol:cc nonpastpolitenegativeformalcol:ec nonpastpolitenegativecasualcol:ec";
		// Maps each lower-case form name to its letter code. Keys must be distinct or ToDictionary
		// throws.
		var letter = letters.Split(' ').Select(p => p.Split(':')).ToDictionary(p => p[0], p => p[1]);
		// Builds a conjugation table, then gives each private UnlockableConjugationForm field a
		// form asset. The field name is matched through the letter map.
		T Conjugable<T>(string file, char dictionaryTag, params (string Field, object Value)[] types) where T : CSVDictionaryData
		{
			var table = Table<T>(file, null, types);
			foreach (var field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(UnlockableConjugationForm)))
			{
				// For example, _pastPolitePositive becomes "pastpolitepositive": the underscore is
				// trimmed, Desu, _na and _i are removed, the name is lower-cased, and "present"
				// becomes "nonpast". A name missing from the map throws KeyNotFoundException on
				// the next line.
				string name = field.Name.TrimStart('_').Replace("Desu", "").Replace("_na", "").Replace("_i", "").ToLowerInvariant().Replace("present", "nonpast");
				// For "pastpolitepositive", letter "h" with tag 'v' gives "hv". A two-letter code
				// like "dc" with 'a' gives "dac". The dictionary form stays "z" for both tables.
				string formTag = letter[name] == "z" ? "z" : letter[name][0] + dictionaryTag.ToString() + letter[name].Substring(1);
				// formData is shared by both tables, so each tag gets one ConjugationFormData. "z"
				// is therefore one asset for verbs and adjectives.
				if (!formData.ContainsKey(formTag))
					formData[formTag] = Asset<ConjugationFormData>(formTag, ("_tag", formTag), ("_isDictionaryForm", formTag == "z"),
						("_fullName", GameText.FromText(name)), ("_categories", new[] { Asset<ConjugationFormCategory>(name, ("_title", GameText.FromText(name))) }));
				// Fields ending in Desu or _na take the second type passed in (desu, or
				// na-adjective); all others take the first (verb, or i-adjective). The type is
				// read back from the table through that pair's field name.
				var type = (ConjugableEntryType)SerializedFields.Get(table, types[field.Name.EndsWith("Desu") || field.Name.EndsWith("_na") ? 1 : 0].Field);
				field.SetValue(table, Asset<UnlockableConjugationForm>(field.Name, ("_key", field.Name.TrimStart('_')), ("_conjugationForm", formData[formTag]),
					("_conjugableType", type)));
			}
			return table;
		}
		// Each entry type is keyed and points at the dictionary variable it conjugates into.
		ConjugableEntryType Type(string key, ConjugableDictionaryVariable dictionary) => Keyed<ConjugableEntryType>(key, ("_conjugatedDictionary", dictionary));
		SerializedFields.Set(verbs, "_source", Conjugable<JapaneseVerbsData>("verbs.tsv", 'v', ("_verb", Type("verb", verbs)), ("_desuType", Type("desu", verbs))));
		SerializedFields.Set(adjectives, "_source", Conjugable<JapaneseAdjectivesData>("adjectives.tsv", 'a', ("_iAdjective", Type("iAdj", adjectives)),
			("_naAdjective", Type("naAdj", adjectives))));
		// Each conjugated dictionary takes its source's name and resolves words through the shared
		// word dictionary.
		ConjugatedEntriesDictionaryVariable Conjugated(ConjugableDictionaryVariable source) =>
			Asset<ConjugatedEntriesDictionaryVariable>(source.name, ("_conjugableDictionaryVariable", source), ("_japaneseWordDictionary", words));
		var (conjugatedVerbs, conjugatedAdjectives) = (Conjugated(verbs), Conjugated(adjectives));
		// NPC names are not localized; the same table feeds the name dictionary and the sentences.
		var names = Table<NPCNameDictionaryData>("npc_names.tsv", null);
		var dictionaries = Asset<JapaneseWordsDictionaries>("dictionaries", ("_wordDictionary", words), ("_conjugatedVerbs", conjugatedVerbs),
			("_conjugatedAdjectives", conjugatedAdjectives), ("_nameDictionary", Asset<GameTextDictionaryVariable>("names", ("_source", names))));
		var kanjidex = Table<KanjidexData>("kanjidex.tsv", "Meaning", ("_dictionary", wordTable));
		// The kanjidex dictionary is created without a source here. The radicals dictionary is
		// backed by a localized table that references the kanjidex table.
		var (kanjidexDictionary, radicals) = (Asset<KanjidexDictionary>("kanjidex"),
			Asset<KanjiRadicalDictionary>("radicals", ("_source", Table<KanjiRadicalData>("kanji_radicals.tsv", "Meaning", ("_kanjidexData", kanjidex)))));
		var wordSaves = Saved<WordsSavedDataHolder>();
		// These replace the kanjidex, radicals and readings placeholders GameSaveAssets gave the
		// words save, so the save and the initializer hold the same dictionaries.
		SerializedFields.Set(SerializedFields.Set(SerializedFields.Set(wordSaves, "_kanjidex", kanjidexDictionary), "_radicals", radicals), "_kanjiReadingData",
			Asset<KanjiReadingDictionary>("readings", ("_source", Table<KanjiReadingData>("kanji_readings.tsv", null))));
		// One politeness level, hidden in sentences, fills all four slots.
		var none = Asset<PolitnessLevel>("none", ("_showInSentences", false));
		// This table's localized key is "meaning", in lower case, unlike the other tables'
		// "Meaning".
		var sentenceTable = Table<ExempleSentencesData>("sentences.tsv", "meaning", ("_dictionary", wordTable), ("_furiganaSaveData", furigana),
			("_npcNameDictionary", names), ("_conjugatedVerbs", conjugatedVerbs), ("_conjugatedAdjectives", conjugatedAdjectives),
			("_formatter", Asset<VariableAndGameTextFormatterLibrary>("formatter")), ("_polite", none), ("_casual", none), ("_formal", none), ("_none", none));
		var sentences = Asset<ExempleSentencesDictionary>("sentences", ("_source", sentenceTable), ("_wordSavedData", wordSaves), ("_wordDictionary", words),
			("_conjugationSavedData", Saved<ConjugationSaveDataHolder>()), ("_lessonSavedData", lessonSaves), ("_wordDictionaries", dictionaries),
			("_gameLessons", lessons));

		var scene = new GameObject("WordsData");
		// The object is inactive while fields are set, so both components wake fully wired.
		scene.SetActive(false);
		SerializedFields.Set(scene.AddComponent<JapaneseWordsDictionaryContainerSetter>(), "_dictionaries", dictionaries);
		foreach (var (field, value) in new (string, object)[] { ("_kanjidexData", kanjidex), ("_kanjidexDictionary", kanjidexDictionary), ("_wordDictionary", words),
			("_sentencesDictionary", sentences), ("_conjugatedVerbsDictionary", conjugatedVerbs), ("_conjugatedAdjectivesDictionary", conjugatedAdjectives),
			("_kanjiRadicalDictionary", radicals) })
			SerializedFields.Set(scene.GetComponent<WordsDataInitializer>() ?? scene.AddComponent<WordsDataInitializer>(), field, value);
		scene.SetActive(true);
		// The counts are read after activation, once the components have woken.
		Debug.Log($"Game data: {words.Keys.Count()} words, {sentenceTable.Size} example sentences, {kanjidexDictionary.Value.Count} kanji");
	}

	/// <summary>
	/// The game's saves (081), each with the data it reads, and the saves of the other parts that the
	/// save care mends. The words are rebuilt from the completed lessons when they load: they come
	/// after the lessons in the list, at the same priority (their own, 0).
	/// </summary>
	private static void GameSaveAssets()
	{
		// The dakuten lesson is both the whole initial lesson list and the words save's
		// _dakutenLesson.
		var dakuten = Keyed<SingleTopicLessonData>("dakuten");
		var lessons = List<LessonDataList, LessonData>(dakuten);
		// The word dictionary created here is the one that GameDataTables later fills and that the
		// unlock commands read.
		var words = Asset<JapaneseWordDictionary>("words", ("_gameLessons", lessons));
		EmptySave<BattleSavedDataHolder>("battles");
		EmptySave<LessonsSavedDataHolder>("lessons", 0, ("_gameLessons", lessons));
		// This save is added straight to SaveData rather than through Save, so its file name,
		// priority and default are the asset's own.
		SaveData.Add(Asset<WordsSavedDataHolder>("words", ("_lessonsList", lessons), ("_lessonSavedData", Saved<LessonsSavedDataHolder>()),
			("_dakutenLesson", dakuten),
			("_wordDictionary", words), ("_kanjidex", Asset<KanjidexDictionary>("kanjidex")),
			("_kanjiReadingData", Asset<KanjiReadingDictionary>("kanjiReadings")), ("_radicals", Asset<KanjiRadicalDictionary>("radicals"))));
		// Like the words save, the learning-words save is added directly. It shares the word
		// dictionary, and furigana refers back to it.
		var learning = Asset<LearningWordsSaveDataHolder>("learningWords", ("_srsData", Asset<SRSData>("srs")), ("_wordDictionary", words));
		SaveData.Add(learning);
		EmptySave<LessonFavoriteSavedDataHolder>("lessonFavorites");
		// The conjugation list starts empty. SaveCareAssets sets it to the save-care forms, and
		// GameUnlockCommands appends the table forms.
		EmptySave<ConjugationSaveDataHolder>("conjugation", 0, ("_allConjugatedForms", List<UnlockableConjugationFormArrayData, UnlockableConjugationForm>()));
		EmptySave<FuriganaSaveDataHolder>("furigana", 0, ("_wordLearnSaveData", learning));
		foreach (var (type, file) in new[] { (typeof(HankoSavedDataHolder), "hanko"), (typeof(LocationSaveDataHolder), "locations"),
			(typeof(FeatureUnlock.FeaturesSavedDataHolder), "features"), (typeof(FocusTestSavedDataHolder), "focusTests"),
			(typeof(SmartTestSavedDataHolder), "smartTests"), (typeof(PlayerPositionSavedDataHolder), "playerPosition"),
			(typeof(PassengerCarrierSavedDataHolder), "passengerCarrier"), (typeof(PlayFabDisplayNameSaveDataHolder), "playFabName"),
			(typeof(PlayFabLeaderboardSaveDataHolder), "playFabScores") })
		{
			// These nine saves need only an empty default, so the non-generic overload takes their
			// runtime types.
			EmptySave(type, file);
		}
		var unlockedSkins = Saved<SkinsUnlockedSavedDataHolder>();
		var topHat = new SerializableSkinSavedData { Skins = new[] { new SerializableSkinElementSavedData("hat_top", Color.white) } };
		// The skin save's default is the top hat in white. Its available skins come from the
		// unlocked-skins save built by SkinAssets.
		Save<SkinSavedDataHolder>("skin", 0, topHat, ("_availableSkins", SerializedFields.Get(unlockedSkins, "_availableSkins")),
			("_badges", Saved<SkinBadgesSavedDataHolder>()));
		// The badges save holds one badge; SaveCareAssets reads it back as element 0.
		EmptySave<BadgesSaveDataHolder>("badges", 0, ("_badges", new BadgeWithEditableValueData[] { Keyed<SimpleBadgeData>("focusTestBadge") }));
		var changelogs = List<ChangelogDataArrayHolder, ChangelogData>(Changelog("1.00.05.00", 5), Changelog("1.00.06.00", 6));
		EmptySave<ChangelogSavedDataHolder>("changelog", 0, ("_changelogs", changelogs));
	}

	/// <summary>
	/// The version string is both the asset's name and its _version, and the text content is "Patch
	/// " followed by the version.
	/// </summary>
	private static ChangelogData Changelog(string version, int month) =>
		Asset<ChangelogData>(version, ("_version", version), ("_content", GameText.FromText("Patch " + version)), ("_day", 1), ("_month", month), ("_year", 2024));

	/// <summary>
	/// The save care that SaveManager runs on a slot before it loads: the upgrade steps of each older
	/// version, then the repairs. The running version (the player settings') is the newest step's.
	/// Every story asset they name (quest, lesson, battle...) is keyed by its field's name, and the
	/// lessons and conjugation forms they name join the game's lists.
	/// </summary>
	private static void SaveCareAssets()
	{
		// Set to the same string as the second changelog's version.
		Application.version = "1.00.06.00";
		// Forms 0 to 4 fill the versioning's named form fields, form 5 goes to the dictionary-form
		// lesson, and form 6 goes to the Kagawa lesson.
		var forms = new[] { "naNounForm", "plainNegativeColNaAdj", "formalNegativeColNaAdj", "politeNegativeCasualColNaAdj", "deharimasenForm",
			"dictionaryForm", "kagawaForm" }.Select(key => Keyed<UnlockableConjugationForm>(key)).ToArray();
		ConjugationLessonData Lesson(string key, params UnlockableConjugationForm[] lessonForms) =>
			Keyed<ConjugationLessonData>(key, ("_forms", lessonForms));
		// Filled then supplies every remaining empty asset field, such as saves and scenes, that
		// this list does not set.
		_versioning = Filled(Asset<SaveVersioning>("versioning",
			("_adjectiveNaNounForm", forms[0]), ("_presentPlainNegativeColNaAdj", forms[1]), ("_presentNegativeFormalColNaAdj", forms[2]),
			("_presentPoliteNegativeCasualColNaAdj", forms[3]), ("_deharimasenForm", forms[4]), ("_formsToUnlockFromBegining", new UnlockableConjugationForm[0]),
			("_naAdjNegationLesson", Lesson("naAdjNeg")), ("_naAdjectiveIntroLesson", Lesson("naAdjIntro")), ("_kagawaMasterLesson", Lesson("kagawaMaster", forms[6])),
			("_dictionaryFormConjugationValrivioLesson", Lesson("valrivioDictionaryForm", forms[5])),
			("_changelogList", SerializedFields.Get(Saved<ChangelogSavedDataHolder>(), "_changelogs")),
			("_focusTestBadge", ((BadgeWithEditableValueData[])SerializedFields.Get(Saved<BadgesSaveDataHolder>(), "_badges"))[0])));
		// Every LessonData value among SaveVersioning's private fields, whether set above or by
		// Filled, joins the game's lessons. OfType skips nulls and non-lessons.
		var lessons = (LessonDataList)SerializedFields.Get(Saved<LessonsSavedDataHolder>(), "_gameLessons");
		lessons.SetValue(lessons.Value.Concat(typeof(SaveVersioning).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
			.Select(f => f.GetValue(_versioning)).OfType<LessonData>()).ToArray());
		var conjugationList = (UnlockableConjugationFormArrayData)SerializedFields.Get(Saved<ConjugationSaveDataHolder>(), "_allConjugatedForms");
		// The conjugation list, empty until now, becomes exactly the seven save-care forms.
		conjugationList.SetValue(forms);

		var availableSkins = SerializedFields.Get(Saved<SkinsUnlockedSavedDataHolder>(), "_availableSkins");
		// The checker shares the versioning, lessons, conjugation list, catalog, skins and
		// minigames of the other parts. Single() throws unless exactly one UnlockMinigameCommand
		// exists.
		_integrityChecker = Filled(Asset<SaveIntegrityChecker>("integrity", ("_versioning", _versioning), ("_lessons", lessons),
			("_minigames", SerializedFields.Get(Commands.OfType<UnlockMinigameCommand>().Single(), "_minigames")),
			("_wordDictionary", SerializedFields.Get(Saved<LearningWordsSaveDataHolder>(), "_wordDictionary")),
			("_unlockableSkins", SerializedFields.Get(availableSkins, "_unlockableSkins")), ("_defaultSkins", SerializedFields.Get(availableSkins, "_defaultSkins")),
			("_gameSceneList", Asset<GameSceneList>("scenes")), ("_minigameAndLeaderboard", Asset<MinigameAndLeaderboardMappingData>("minigameLeaderboards")),
			("_locationsData", List<LocationDataList, LocationData>()), ("_conjugationList", conjugationList),
			("_itemCatalog", SerializedFields.Get(Saved<InventorySaveDataHolder>(), "_catalog"))));
	}

	/// <summary>
	/// The game's unlock commands (081) over its data and saves: unlockConjugation (the forms of the verb and
	/// adjective tables join the save's list; the save-care forms get the type they stand for), unlockWords,
	/// superUnlock and unlockUntil. Three places in game order, each with its scene and spawn point: Tokyo (p1g1;
	/// battle B1, the verb dictionary form feature, the maze, the intro quest and tutorial, the first steps
	/// achievement, hanko H1), Machida (p1g2; the optional battle B2, Kanjidex feature and herbs quest, the quiz,
	/// hanko H2) and Kyoto (p2g1, p2g2). The scene loader takes the player to a place's scene, which holds the
	/// player; the save loader
	/// lives across scene loads, as the game's persistent one does.
	/// </summary>
	private static void GameUnlockCommands()
	{
		var conjugation = Saved<ConjugationSaveDataHolder>();
		var forms = (UnlockableConjugationFormArrayData)SerializedFields.Get(conjugation, "_allConjugatedForms");
		var words = (JapaneseWordDictionary)SerializedFields.Get(Saved<LearningWordsSaveDataHolder>(), "_wordDictionary");
		// Follows the word table to its verb and adjective dictionary variables, then to each
		// variable's table.
		var tables = new[] { "_verbs", "_adjectives" }.Select(f => SerializedFields.Get(SerializedFields.Get(SerializedFields.Get(words, "_source"), f), "_source"));
		// Collects every form asset Conjugable set on the two tables.
		var tableForms = tables.SelectMany(t => t.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
			.Where(f => f.FieldType == typeof(UnlockableConjugationForm)).Select(f => (UnlockableConjugationForm)f.GetValue(t))).ToArray();
		// Returns the first table form's type with that key; First throws if no table form has it.
		ConjugableEntryType Type(string key) => tableForms.Select(f => f.ConjugableType).First(t => t.Key == key);
		// The save-care forms have no type yet. Keys containing "Na" or starting with "na" get
		// naAdj, "dehari…" gets desu, and any other key gets verb; for example, "kagawaForm" gets
		// verb.
		foreach (var form in forms.Value.Where(f => f.ConjugableType == null))
			SerializedFields.Set(form, "_conjugableType", Type(form.Key.Contains("Na") || form.Key.StartsWith("na") ? "naAdj" : form.Key.StartsWith("dehari") ? "desu" : "verb"));
		// The table forms follow the save-care forms in one list.
		forms.SetValue(forms.Value.Concat(tableForms).ToArray());
		Command(typeof(ConjugationUnlockCommand), "unlockConjugation", ("_savedData", conjugation), ("_conjugationList", forms));

		var lessons = (LessonDataList)SerializedFields.Get(Saved<LessonsSavedDataHolder>(), "_gameLessons");
		var (quests, minigames) = (((QuestArrayDataHolder)SerializedFields.Get(Saved<QuestSaveDataHolder>(), "_gameQuestList")).Value,
			((MinigameDataList)SerializedFields.Get(Commands.OfType<UnlockMinigameCommand>().Single(), "_minigames")).Value);
		var (battles, features, hankos) = (new[] { Keyed<BattleData>("B1"), Keyed<BattleData>("B2", ("_isOptional", true)) },
			new[] { Keyed<FeatureUnlock.FeatureData>("verbDictionaryForm"), Keyed<FeatureUnlock.FeatureData>("kanjidex", ("_isOptional", true)) },
			new[] { Keyed<HankoData>("H1"), Keyed<HankoData>("H2") });
		// The second minigame, the quiz, becomes optional on the shared asset, so every list
		// holding it sees the change.
		SerializedFields.Set(minigames[1], "_isOptional", true);
		// The place's own content is set first, then its name, lessons, scene and spawn point.
		// Lessons are picked from the game's lessons by asset name.
		LocationData Place(string key, int spawnPoint, string[] placeLessons, params (string Field, object Value)[] content) => Keyed<LocationData>(key,
			content.Concat(new (string, object)[] { ("_name", GameText.FromText(key)), ("_lessons", lessons.Value.Where(l => placeLessons.Contains(l.name)).ToArray()),
				("_scene", Asset<SceneReferenceHolder>(key, ("_path", $"Assets/Scenes/{key}.unity"), ("_tag", key))),
				("_defaultSpawnPoint", Asset<SpawnPoint>(key, ("_spawnPoint", spawnPoint))) }).ToArray());
		// Take(1) and Skip(1) split each two-element array between Tokyo and Machida; Kyoto gets
		// only lessons.
		var places = List<LocationDataList, LocationData>(
			Place("Tokyo", 1, new[] { "p1g1" }, ("_battles", battles.Take(1).ToArray()), ("_features", features.Take(1).ToArray()),
				("_minigames", minigames.Take(1).ToArray()), ("_quests", quests.Take(1).ToArray()), ("_hankos", hankos.Take(1).ToArray()),
				("_tutorials", ((TutorialData[])SerializedFields.Get(Commands.OfType<TutorialCommand>().Single(), "_tutorialList")).Take(1).ToArray()),
				("_notOptionalAchievements", ((AchievementDataList)SerializedFields.Get(Saved<AchievementSaveDataHolder>(), "_gameAchievements")).Value.Take(1).ToArray())),
			Place("Machida", 2, new[] { "p1g2" }, ("_battles", battles.Skip(1).ToArray()), ("_features", features.Skip(1).ToArray()),
				("_minigames", minigames.Skip(1).ToArray()), ("_quests", quests.Skip(1).ToArray()), ("_hankos", hankos.Skip(1).ToArray())),
			Place("Kyoto", 3, new[] { "p2g1", "p2g2" }));
		// A place's scene holds the player, whom the teleport command moves.
		foreach (var place in places.Value)
			UnityEngine.SceneManagement.SceneManager.RegisterScene(place.Key, () => _ = new GameObject("Player") { tag = "Player" });
		var loader = MonoSingleton<SceneLoader>.Instance;
		// The loader's scene list is built from the places' main scenes, in place order.
		SerializedFields.Set(loader, "_sceneList", Asset<GameSceneList>("scenes", ("_scenes", places.Value.Select(p => p.GetMainScene()).ToArray())));
		SerializedFields.Set(loader, "_sceneTagSaveData", Saved<SceneTagSaveData>());
		// Marks the SaveManager's object to survive scene loads.
		UnityEngine.Object.DontDestroyOnLoad(SaveManager.Instance.gameObject);

		// Each command gets those of these assets that it names.
		var assets = new (string Field, object Value)[] { ("_dictionary", words), ("_wordSavedData", Saved<WordsSavedDataHolder>()),
			("_saveWordData", Saved<WordsSavedDataHolder>()), ("_wordsDueDate", Saved<LearningWordsSaveDataHolder>()), ("_gameLessons", lessons),
			("_lessonSavedData", Saved<LessonsSavedDataHolder>()), ("_conjugationSavedData", conjugation), ("_conjugationList", forms), ("_locations", places),
			("_locationSavedData", Saved<LocationSaveDataHolder>()), ("_featureSavedData", Saved<FeatureUnlock.FeaturesSavedDataHolder>()),
			("_battleSavedData", Saved<BattleSavedDataHolder>()), ("_battleSaveData", Saved<BattleSavedDataHolder>()), ("_hankoSavedData", Saved<HankoSavedDataHolder>()),
			("_gameFeatures", List<FeatureUnlock.FeatureDataList, FeatureUnlock.FeatureData>(features)), ("_minigames", List<MinigameDataList, MinigameData>(minigames)),
			("_savedMinigameData", Saved<MinigameSavedDataHolder>()), ("_minigameSavedData", Saved<MinigameSavedDataHolder>()),
			("_gameBattles", List<BattleDataList, BattleData>(battles)), ("_hankoList", List<HankoDataList, HankoData>(hankos)),
			("_unlockableSkins", SerializedFields.Get(SerializedFields.Get(Saved<SkinsUnlockedSavedDataHolder>(), "_availableSkins"), "_unlockableSkins")),
			("_unlockedSkins", Saved<SkinsUnlockedSavedDataHolder>()), ("_gameItems", SerializedFields.Get(Saved<InventorySaveDataHolder>(), "_catalog")),
			("_inventorySavedData", Saved<InventorySaveDataHolder>()), ("_spawnPointVariable", Asset<SpawnPointVariable>("spawnPoint")),
			("_questSavedData", Saved<QuestSaveDataHolder>()), ("_sceneTagSavedData", Saved<SceneTagSaveData>()),
			("_achievementsSavedData", Saved<AchievementSaveDataHolder>()), ("_tutorialSavedData", Saved<TutorialsSavedDataHolder>()) };
		foreach (var (type, word) in new[] { (typeof(UnlockWordsCommand), "unlockWords"), (typeof(SuperUnlockCommand), "superUnlock"),
			(typeof(UnlockUntilCommand), "unlockUntil") })
			Command(type, word, assets.Where(a => type.GetField(a.Field, BindingFlags.Instance | BindingFlags.NonPublic) != null).ToArray());
		// The conjugation, location and battle saves are previewed here, before DevConsolePrefab
		// reads the preview list.
		Previews.AddRange(new BasicSaveData[] { conjugation, Saved<LocationSaveDataHolder>(), Saved<BattleSavedDataHolder>() });
	}

	private static void FirstScene(GameDurationSavedDataHolder duration, DailyPlaySessionsSavedDataHolder sessions)
	{
		var saveDataList = ScriptableObject.CreateInstance<SaveDataList>();
		// The array is a snapshot of SaveData; a save added afterwards would not be loaded.
		saveDataList.SetValue(SaveData.ToArray());
		var save = new GameObject("SaveManager");
		// Inactive until wired, so the SaveManager and the components beside it wake with every
		// field set.
		save.SetActive(false);
		var manager = save.AddComponent<SaveManager>();
		SerializedFields.Set(manager, "_saveDataList", saveDataList);
		SerializedFields.Set(manager, "_versioning", _versioning);
		SerializedFields.Set(manager, "_integrityChecker", _integrityChecker);
		save.AddComponent<GameLoaderOnStart>();
		var recorder = save.AddComponent<GameTimeRecorder>();
		SerializedFields.Set(recorder, "_saveData", duration);
		// The recorder writes the duration save itself, and its _playSessionSavedData is the
		// sessions save.
		SerializedFields.Set(recorder, "_autoSave", true);
		SerializedFields.Set(recorder, "_playSessionSavedData", sessions);
		save.AddComponent<DevConsoleInitializer>();
		save.SetActive(true);
	}

	private static void DevConsolePrefab()
	{
		// Created last so its previews include every part's entries, including those from
		// GameUnlockCommands.
		Command(typeof(LoadSaveFolderCommand), "loadSave", ("_previewSaveElements", Previews.ToArray()));
		var prefab = Prefabs.Create("DevConsole");
		var inputField = new GameObject("InputField");
		inputField.transform.SetParent(prefab.transform, false);
		// This is the input field Main finds and types into.
		inputField.AddComponent<TMP_InputField>();
		// Copies Commands after loadSave joins, so loadSave is also in the array.
		SerializedFields.Set(prefab.AddComponent<DevConsoleManager>(), "_commands", Commands.ToArray());
		Resources.Register("Singletons/DevConsole", prefab);
	}

	/// <summary>
	/// A save-data asset, put in the save loader's list.
	/// </summary>
	private static T Save<T>(string fileName, int loadPriority, object defaultValue = null, params (string Field, object Value)[] fields)
		where T : BasicSaveData
	{
		// The caller's fields are applied first, so the file name and priority below win over
		// same-named pairs.
		var asset = Asset<T>(fileName, fields);
		SerializedFields.Set(asset, "_saveFileName", fileName);
		SerializedFields.Set(asset, "_loadPriority", loadPriority);
		// With no default given, the asset keeps its own default.
		if (defaultValue != null)
			SerializedFields.Set(asset, "_defaultValue", defaultValue);
		SaveData.Add(asset);
		return asset;
	}

	/// <summary>
	/// A JSON save whose default is its empty data, as Unity deserializes it: never null, nor are its
	/// arrays and strings.
	/// </summary>
	private static T EmptySave<T>(string fileName, int loadPriority = 0, params (string Field, object Value)[] fields) where T : BasicSaveData
		=> (T)EmptySave(typeof(T), fileName, loadPriority, fields);

	private static BasicSaveData EmptySave(Type type, string fileName, int loadPriority = 0, params (string Field, object Value)[] fields)
	{
		var asset = (BasicSaveData)Asset(type, fileName, fields);
		SerializedFields.Set(asset, "_saveFileName", fileName);
		SerializedFields.Set(asset, "_loadPriority", loadPriority);
		// The default's type is the return type of GetDefaultValue, built with its parameterless
		// constructor.
		var empty = Activator.CreateInstance(type.GetMethod("GetDefaultValue").ReturnType);
		// Only public array and string fields are touched. For example, a string[] becomes a
		// zero-length string[], a string becomes "", and other fields keep their constructor
		// values.
		foreach (var field in empty.GetType().GetFields().Where(f => f.FieldType.IsArray || f.FieldType == typeof(string)))
			field.SetValue(empty, field.FieldType.IsArray ? Array.CreateInstance(field.FieldType.GetElementType(), 0) : "");
		SerializedFields.Set(asset, "_defaultValue", empty);
		SaveData.Add(asset);
		return asset;
	}

	/// <summary>
	/// The save loader's save of a type.
	/// </summary>
	private static T Saved<T>() where T : BasicSaveData => SaveData.OfType<T>().Single();

	/// <summary>
	/// The asset's asset fields still empty, set as the inspector would: a save field gets the loader's
	/// save of its type, a scene its scene, any other asset (a lesson a single-topic lesson) one keyed
	/// by the field's name.
	/// </summary>
	private static T Filled<T>(T asset) where T : ScriptableObject
	{
		// DeclaredOnly limits this to fields declared on T itself.
		foreach (var field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		{
			// A LessonData field is filled with a SingleTopicLessonData.
			var type = field.FieldType == typeof(LessonData) ? typeof(SingleTopicLessonData) : field.FieldType;
			string key = field.Name.TrimStart('_');
			// Only null fields whose type (after that mapping) is a ScriptableObject are filled;
			// fields already set are left as they are.
			if (field.GetValue(asset) == null && typeof(ScriptableObject).IsAssignableFrom(type))
				field.SetValue(asset, typeof(BasicSaveData).IsAssignableFrom(type) ? SaveData.Single(type.IsInstanceOfType)
					: type == typeof(SceneReferenceHolder) ? Asset<SceneReferenceHolder>(key, ("_path", "Assets/Scenes/" + key + ".unity"), ("_tag", key))
					: SerializedFields.Set(Asset(type, key, new (string, object)[0]), "_key", key));
		}
		return asset;
	}

	/// <summary>
	/// A command asset under its command word, put in the dev console's list.
	/// </summary>
	private static void Command(Type type, string word, params (string Field, object Value)[] fields)
	{
		var command = (ConsoleCommand)Asset(type, word, fields);
		// The command word is set after the fields, so it wins over a "_command" pair.
		SerializedFields.Set(command, "_command", word);
		Commands.Add(command);
	}

	/// <summary>
	/// A data asset found by its key.
	/// </summary>
	private static T Keyed<T>(string key, params (string Field, object Value)[] fields) where T : ScriptableObject
		=> SerializedFields.Set(Asset<T>(key, fields), "_key", key);

	/// <summary>
	/// Creates the list asset and stores the items as its value; no arguments give an empty array.
	/// </summary>
	private static TList List<TList, T>(params T[] items) where TList : StaticDataHolder<T[]>
	{
		var list = ScriptableObject.CreateInstance<TList>();
		list.SetValue(items);
		return list;
	}

	private static T Asset<T>(string name, params (string Field, object Value)[] fields) where T : ScriptableObject
		=> (T)Asset(typeof(T), name, fields);

	/// <summary>
	/// The name is set before the fields, and the fields are applied in order, so a later pair
	/// overrides an earlier one.
	/// </summary>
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
