/*
 * Builds the game data and every asset the unlock console commands read, so a test can create a
 * command and check what it unlocks. The constructor appends a te-form lesson before the places
 * use it. It then builds the three places, and only afterwards the quest and achievement saves
 * that list the places' assets. Last, it loads the saves on a slot and fills the scene loader with
 * the Kyoto scene. Command<T> creates a command asset and fills each of its own private fields,
 * either by field name or with the first asset of this scene whose type fits. Dispose disposes the
 * started game data.
 */
using System;
using System.Linq;
using System.Reflection;
using Achievements;
using FeatureUnlock;
using Inventory;
using Main;
using Minigames;
using Quests;
using SaveSystem;
using SceneTools;
using Tools;
using Tools2D.Skin;
using Tutorial;
using UnityEngine;
using UnityEngine.SceneManagement;
using static Tests.CYRENO.Dictionary.DictionaryScene;

namespace Tests.CYRENO.Dictionary
{
	/// <summary>
	/// The game's data (GameData, started) and what the unlock commands read: three places in game order, L1
	/// (lessons p1g1 and the te-form lesson, scene Tokyo, battle B1, feature F1, minigame M1, quest Q1,
	/// achievement A1, tutorial T1, hanko H1), L2 (lesson p1g2, scene Machida, the optional battle B2, feature
	/// F2, minigame M2 and quest Q2, hanko H2) and L3 (lessons p2g1 and p2g2, its scene Kyoto at spawn point 4);
	/// an item; the saves of each, empty, on a file-system slot; the scene loader over the Kyoto scene; the
	/// spawn point variable.
	/// </summary>
	internal sealed class UnlockScene : IDisposable
	{
		/// <summary>
		/// Field initialisers run before the constructor body, so the game data is started before
		/// the lessons and places below read it.
		/// </summary>
		public readonly GameData Data = new GameData().Start();
		public readonly string Slot = DictionaryScene.Slot();
		public readonly LocationData[] Places;
		public readonly ItemData Tea = Keyed<ItemData>("tea");
		public readonly SpawnPointVariable SpawnPoint = Asset<SpawnPointVariable>();
		public readonly SceneReferenceHolder Kyoto = Scene("Kyoto");
		/// <summary>
		/// Counts how often the scene registered under "Kyoto" is built; the constructor increments
		/// it through the registered callback.
		/// </summary>
		public int KyotoBuilt;

		/// <summary>
		/// Each of these saves starts empty and is loaded by Empty on a slot, with the file name
		/// given here.
		/// </summary>
		public readonly FeaturesSavedDataHolder Features = Empty<FeaturesSavedDataHolder>("features");
		public readonly MinigameSavedDataHolder Minigames = Empty<MinigameSavedDataHolder>("minigames");
		public readonly BattleSavedDataHolder Battles = Empty<BattleSavedDataHolder>("battles");
		public readonly HankoSavedDataHolder Hankos = Empty<HankoSavedDataHolder>("hanko");
		public readonly LocationSaveDataHolder Locations = Empty<LocationSaveDataHolder>("locations");
		public readonly TutorialsSavedDataHolder Tutorials = Empty<TutorialsSavedDataHolder>("tutorials");
		public readonly SceneTagSaveData SceneTag = Empty<SceneTagSaveData>("scene");
		/// <summary>
		/// These saves are assigned in the constructor because they list the places or the tea
		/// item.
		/// </summary>
		public readonly QuestSaveDataHolder Quests;
		public readonly AchievementSaveDataHolder Achievements;
		public readonly InventorySaveDataHolder Inventory;
		public readonly SkinsUnlockedSavedDataHolder Skins;

		public UnlockScene()
		{
			var lessons = Data.WordLessons;
			// A conjugation lesson holding only the te form, in prefecture 1, group 1.
			var te = Keyed<ConjugationLessonData>("teLesson", ("_forms", Data.Forms.Value.Where(f => f.Key == "te").ToArray()), ("_prefecture", 1), ("_group", 1));
			// Appended to the game's lessons so that commands reading the lessons also see it.
			Data.Lessons.SetValue(Data.Lessons.Value.Append(te).ToArray());
			SceneManager.RegisterScene("Kyoto", () => KyotoBuilt++);
			Places = new[]
			{
				Place("L1", ("_scene", Scene("Tokyo")), ("_lessons", new LessonData[] { lessons[0], te }), ("_battles", new[] { Keyed<BattleData>("B1") }),
					("_features", new[] { Keyed<FeatureData>("F1") }), ("_minigames", new[] { Keyed<MinigameData>("M1") }),
					("_quests", new[] { Keyed<Quest>("Q1", ("_objectives", new[] { Keyed<QuestObjective>("talk") })) }),
					("_notOptionalAchievements", new[] { Keyed<AchievementData>("A1") }), ("_tutorials", new[] { Keyed<TutorialData>("T1") }),
					("_hankos", new[] { Keyed<HankoData>("H1") })),
				Place("L2", ("_scene", Scene("Machida")), ("_lessons", new LessonData[] { lessons[1] }), ("_battles", new[] { Keyed<BattleData>("B2", ("_isOptional", true)) }),
					("_features", new[] { Keyed<FeatureData>("F2", ("_isOptional", true)) }), ("_minigames", new[] { Keyed<MinigameData>("M2", ("_isOptional", true)) }),
					("_quests", new[] { Keyed<Quest>("Q2", ("_isOptional", true), ("_objectives", new[] { Keyed<QuestObjective>("fetch") })) }),
					("_hankos", new[] { Keyed<HankoData>("H2") })),
				Place("L3", ("_lessons", new LessonData[] { lessons[2], lessons[3] }), ("_scene", Kyoto), ("_defaultSpawnPoint", Asset<SpawnPoint>(("_spawnPoint", 4)))),
			};
			// The quest save lists the quests of every place, Q1 and Q2.
			Quests = Empty<QuestSaveDataHolder>("quests", ("_gameQuestList", List<QuestArrayDataHolder, Quest>(Places.SelectMany(p => p.Quests).ToArray())));
			// Only L1's non-optional achievements, that is A1, are known to the achievement save.
			Achievements = Empty<AchievementSaveDataHolder>("achievements", ("_gameAchievements", List<AchievementDataList, AchievementData>(Places[0].AchievementsNotOptional)));
			Inventory = Empty<InventorySaveDataHolder>("inventory", ("_catalog", List<ItemCatalog, ItemData>(Tea)));
			// One empty skin collection serves as the default, unlockable and full skin lists.
			var skins = List<SkinCollectionDataHolder, SkinElementData>();
			Skins = Empty<SkinsUnlockedSavedDataHolder>("skins", ("_badges", Empty<SkinBadgesSavedDataHolder>("skinBadges")),
				("_availableSkins", Asset<AvailableSkinsRuntimeData>(("_defaultSkins", skins), ("_unlockableSkins", skins), ("_allSkinsCollection", skins))));
			// Gives the conjugation save an empty V array as its default before it is loaded.
			Fill(Data.ConjugationSaved, ("_defaultValue", new SerializableConjugationSaveData { V = new string[0] }));
			foreach (var save in new BasicSaveData[] { Data.LessonsSaved, Data.LearningWords, Data.ConjugationSaved, Data.WordsSaved })
				save.Load(Slot);
			// The scene loader singleton knows only the Kyoto scene and writes its scene tag into
			// this scene's save.
			Fill(MonoSingleton<SceneLoader>.Instance, ("_sceneList", Asset<GameSceneList>(("_scenes", new[] { Kyoto }))), ("_sceneTagSaveData", SceneTag));
		}

		/// <summary>
		/// A command asset under its word, each of its fields the asset of this scene that it names.
		/// </summary>
		public T Command<T>(string word) where T : global::DevConsole.ConsoleCommand
		{
			// Chooses the value of a command field by its name; any other name falls back to the
			// first public field of this object, or one of the four word and lesson saves, whose
			// value is an instance of the field's type. If none fits, First throws
			// InvalidOperationException.
			object Field(FieldInfo field) => field.Name switch
			{
				"_gameFeatures" => List<FeatureDataList, FeatureData>(Places.SelectMany(p => p.Features).ToArray()),
				"_minigames" => List<MinigameDataList, MinigameData>(Places.SelectMany(p => p.Minigames).ToArray()),
				"_gameBattles" => List<BattleDataList, BattleData>(Places.SelectMany(p => p.Battles).ToArray()),
				"_hankoList" => List<HankoDataList, HankoData>(Places.SelectMany(p => p.Hankos).ToArray()),
				"_locations" => List<LocationDataList, LocationData>(Places.Reverse().ToArray()),
				"_unlockableSkins" => SerializedFields.Get(SerializedFields.Get(Skins, "_availableSkins"), "_unlockableSkins"),
				"_gameItems" => List<ItemCatalog, ItemData>(Tea),
				"_gameLessons" => Data.Lessons,
				"_dictionary" => Data.Words,
				"_conjugationList" => Data.Forms,
				"_spawnPointVariable" => SpawnPoint,
				_ => GetType().GetFields().Select(f => f.GetValue(this)).Concat(new object[] { Data.WordsSaved, Data.LearningWords, Data.LessonsSaved, Data.ConjugationSaved })
					.First(field.FieldType.IsInstanceOfType),
			};
			var command = Asset<T>(("_command", word));
			// DeclaredOnly limits this to fields declared on T itself, so fields of base classes
			// are left as the asset helper set them.
			foreach (var field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				field.SetValue(command, Field(field));
			return command;
		}

		/// <summary>
		/// Every place also receives the word save data.
		/// </summary>
		private LocationData Place(string key, params (string, object)[] fields) => Keyed<LocationData>(key, fields.Append(("_wordSaveData", Data.WordsSaved)).ToArray());

		/// <summary>
		/// A scene reference whose tag is the name and whose path is built from it; "Tokyo" gives
		/// Assets/Scenes/Tokyo.unity.
		/// </summary>
		private static SceneReferenceHolder Scene(string name) => Asset<SceneReferenceHolder>(("_tag", name), ("_path", $"Assets/Scenes/{name}.unity"));

		/// <summary>
		/// A save whose default is its empty data, as Unity deserializes it (arrays empty, never null), loaded on the slot.
		/// </summary>
		private static T Empty<T>(string file, params (string, object)[] fields) where T : BasicSaveData
		{
			// The default value's type is taken from the return type of the save's GetDefaultValue
			// method, and an instance of it is created.
			var empty = Activator.CreateInstance(typeof(T).GetMethod("GetDefaultValue").ReturnType);
			foreach (var field in empty.GetType().GetFields().Where(f => f.FieldType.IsArray))
				field.SetValue(empty, Array.CreateInstance(field.FieldType.GetElementType(), 0));
			// The file name and empty default are appended after the caller's fields.
			var save = Asset<T>(fields.Append(("_saveFileName", file)).Append(("_defaultValue", empty)).ToArray());
			save.Load(DictionaryScene.Slot());
			return save;
		}

		private static TList List<TList, T>(params T[] items) where TList : StaticDataHolder<T[]>
		{
			// Creates a data holder whose value is the given items, in order.
			var list = ScriptableObject.CreateInstance<TList>();
			list.SetValue(items);
			return list;
		}

		/// <summary>
		/// Creates an asset with the given fields plus its _key.
		/// </summary>
		private static T Keyed<T>(string key, params (string, object)[] fields) where T : ScriptableObject => Asset<T>(fields.Append(("_key", key)).ToArray());

		/// <summary>
		/// Only the game data is disposed here; the other assets are left as they are.
		/// </summary>
		public void Dispose() => Data.Dispose();
	}
}
