using System;
using System.Linq;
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

namespace Tests.CYRENO.Dictionary
{
	/// <summary>
	/// The game's data (GameData, started) and what the unlock commands read: three places in game order, L1
	/// (lessons p1g1 and the te-form lesson, scene Tokyo, battle B1, feature F1, minigame M1, quest Q1, achievement A1,
	/// tutorial T1, hanko H1), L2 (lesson p1g2, scene Machida, the optional battle B2, feature F2, minigame M2 and quest Q2,
	/// hanko H2) and L3 (lessons p2g1 and p2g2, its scene "Kyoto" at spawn point 4); an item; the saves of
	/// each, empty, on a file-system slot; the scene loader over the places' scenes; the spawn point variable.
	/// </summary>
	internal sealed class UnlockScene : IDisposable
	{
		public readonly GameData Data = new GameData().Start();
		public readonly string Slot = DictionaryScene.Slot();
		public readonly LocationData[] Places;
		public readonly ConjugationLessonData TeLesson;
		public readonly ItemData Tea;
		public readonly SpawnPointVariable SpawnPoint = ScriptableObject.CreateInstance<SpawnPointVariable>();
		public readonly SceneReferenceHolder Kyoto;
		public int KyotoBuilt;

		public readonly FeaturesSavedDataHolder Features;
		public readonly MinigameSavedDataHolder Minigames;
		public readonly BattleSavedDataHolder Battles;
		public readonly HankoSavedDataHolder Hankos;
		public readonly LocationSaveDataHolder Locations;
		public readonly QuestSaveDataHolder Quests;
		public readonly AchievementSaveDataHolder Achievements;
		public readonly TutorialsSavedDataHolder Tutorials;
		public readonly InventorySaveDataHolder Inventory;
		public readonly SkinsUnlockedSavedDataHolder Skins;
		public readonly SceneTagSaveData SceneTag;

		public UnlockScene()
		{
			var lessons = Data.WordLessons;
			var te = Data.Forms.Value.Where(f => f.Key == "te").ToArray();
			TeLesson = Keyed<ConjugationLessonData>("teLesson", ("_forms", te), ("_prefecture", 1), ("_group", 1));
			Data.Lessons.SetValue(Data.Lessons.Value.Append(TeLesson).ToArray());
			SerializedFields.Set(Data.ConjugationSaved, "_defaultValue", new SerializableConjugationSaveData { V = new string[0] });
			SceneReferenceHolder Scene(string name) => Asset<SceneReferenceHolder>(("_tag", name), ("_path", $"Assets/Scenes/{name}.unity"));
			var kyoto = Kyoto = Scene("Kyoto");
			SceneManager.RegisterScene("Kyoto", () => KyotoBuilt++);
			Places = new[]
			{
				Place("L1", ("_scene", Scene("Tokyo")), ("_lessons", new LessonData[] { lessons[0], TeLesson }), ("_battles", new[] { Keyed<BattleData>("B1") }),
					("_features", new[] { Keyed<FeatureData>("F1") }), ("_minigames", new[] { Keyed<MinigameData>("M1") }),
					("_quests", new[] { Keyed<Quest>("Q1", ("_objectives", new[] { Keyed<QuestObjective>("talk") })) }), ("_notOptionalAchievements", new[] { Keyed<AchievementData>("A1") }),
					("_tutorials", new[] { Keyed<TutorialData>("T1") }), ("_hankos", new[] { Keyed<HankoData>("H1") })),
				Place("L2", ("_scene", Scene("Machida")), ("_lessons", new LessonData[] { lessons[1] }), ("_battles", new[] { Keyed<BattleData>("B2", ("_isOptional", true)) }),
					("_features", new[] { Keyed<FeatureData>("F2", ("_isOptional", true)) }), ("_minigames", new[] { Keyed<MinigameData>("M2", ("_isOptional", true)) }),
					("_quests", new[] { Keyed<Quest>("Q2", ("_isOptional", true), ("_objectives", new[] { Keyed<QuestObjective>("fetch") })) }), ("_hankos", new[] { Keyed<HankoData>("H2") })),
				Place("L3", ("_lessons", new LessonData[] { lessons[2], lessons[3] }), ("_scene", kyoto),
					("_defaultSpawnPoint", Asset<SpawnPoint>(("_spawnPoint", 4)))),
			};
			Tea = Keyed<ItemData>("tea");
			Features = Empty<FeaturesSavedDataHolder>("features");
			Minigames = Empty<MinigameSavedDataHolder>("minigames");
			Battles = Empty<BattleSavedDataHolder>("battles");
			Hankos = Empty<HankoSavedDataHolder>("hanko");
			Locations = Empty<LocationSaveDataHolder>("locations");
			Quests = Empty<QuestSaveDataHolder>("quests", ("_gameQuestList", List<QuestArrayDataHolder, Quest>(Places.SelectMany(p => p.Quests).ToArray())));
			Achievements = Empty<AchievementSaveDataHolder>("achievements", ("_gameAchievements",
				List<AchievementDataList, AchievementData>(Places[0].AchievementsNotOptional)));
			Tutorials = Empty<TutorialsSavedDataHolder>("tutorials");
			Inventory = Empty<InventorySaveDataHolder>("inventory", ("_catalog", List<ItemCatalog, ItemData>(Tea)));
			var skins = List<SkinCollectionDataHolder, SkinElementData>();
			Skins = Empty<SkinsUnlockedSavedDataHolder>("skins", ("_badges", Empty<SkinBadgesSavedDataHolder>("skinBadges")), ("_availableSkins",
				Asset<AvailableSkinsRuntimeData>(("_defaultSkins", skins), ("_unlockableSkins", skins), ("_allSkinsCollection", skins))));
			SceneTag = Empty<SceneTagSaveData>("scene");
			foreach (var save in new BasicSaveData[] { Data.LessonsSaved, Data.LearningWords, Data.ConjugationSaved, Data.WordsSaved })
				save.Load(Slot);
			var loader = MonoSingleton<SceneLoader>.Instance;
			SerializedFields.Set(loader, "_sceneList", Asset<GameSceneList>(("_scenes", new[] { kyoto })));
			SerializedFields.Set(loader, "_sceneTagSaveData", SceneTag);
		}

		/// <summary>
		/// A command asset under its word, its fields those of the same name in this scene.
		/// </summary>
		public T Command<T>(string word) where T : global::DevConsole.ConsoleCommand
		{
			var command = ScriptableObject.CreateInstance<T>();
			SerializedFields.Set(command, "_command", word);
			object Field(string name) => name switch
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
				_ => GetType().GetFields().Select(f => f.GetValue(this)).Concat(new object[] { Data.WordsSaved, Data.LearningWords, Data.LessonsSaved,
					Data.ConjugationSaved }).FirstOrDefault(v => v is BasicSaveData && typeof(T).GetField(name,
					System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).FieldType.IsInstanceOfType(v)),
			};
			foreach (var field in typeof(T).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly)
				.Where(f => f.Name != "_command"))
				field.SetValue(command, Field(field.Name));
			return command;
		}

		private LocationData Place(string key, params (string, object)[] fields) => Keyed<LocationData>(key, fields.Append(("_wordSaveData", Data.WordsSaved)).ToArray());

		/// <summary>
		/// A save whose default is its empty data, as Unity deserializes it (arrays empty, never null), loaded on the slot.
		/// </summary>
		private T Empty<T>(string file, params (string, object)[] fields) where T : BasicSaveData
		{
			var save = Asset<T>(fields.Append(("_saveFileName", file)).ToArray());
			var empty = Activator.CreateInstance(typeof(T).GetMethod("GetDefaultValue").ReturnType);
			foreach (var field in empty.GetType().GetFields().Where(f => f.FieldType.IsArray))
				field.SetValue(empty, Array.CreateInstance(field.FieldType.GetElementType(), 0));
			SerializedFields.Set(save, "_defaultValue", empty);
			save.Load(Slot);
			return save;
		}

		private static TList List<TList, T>(params T[] items) where TList : StaticDataHolder<T[]>
		{
			var list = ScriptableObject.CreateInstance<TList>();
			list.SetValue(items);
			return list;
		}

		private static T Keyed<T>(string key, params (string, object)[] fields) where T : ScriptableObject
		{
			var asset = Asset<T>(fields.Append(("_key", key)).ToArray());
			asset.name = key;
			return asset;
		}

		private static T Asset<T>(params (string Field, object Value)[] fields) where T : ScriptableObject
		{
			var asset = ScriptableObject.CreateInstance<T>();
			foreach (var (field, value) in fields)
				SerializedFields.Set(asset, field, value);
			return asset;
		}

		public void Dispose() => Data.Dispose();
	}
}
