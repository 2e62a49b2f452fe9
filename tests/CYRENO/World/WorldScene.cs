/*
 * Builds a test world around a CutSceneScene: two prefectures and four locations are made as
 * ScriptableObject assets whose private serialized fields are written by name, plus save holders
 * preloaded with progress. The constructor works in a fixed order. The location and carrier saves
 * join the save list, then the assets are created and linked, then the save scene starts, and only
 * after that is Asakusa unlocked and the content holders loaded. Tests read the public fields, and
 * use NewObject and Add to build scene objects and components whose fields are set the same way.
 */
using System;
using System.Linq;
using Main;
using Minigames;
using PlayFabHelper;
using Quests;
using SaveSystem;
using Tests.SceneToolsCutScene;
using SceneTools;
using Tools;
using Tools2D.PassengerCarrier;
using UnityEngine;

namespace Tests.CYRENO.World
{
	/// <summary>
	/// The game's geography over 004's scene assets and 042's save (CutSceneScene, started): Tokyo (13, on the
	/// minimap, with its own map) holds the town Asakusa (its main location, in the town scene, spawn point 2;
	/// main spawn point 5), the district Ueno (forest scene, spawn point 3) and Tsukiji, still in development;
	/// Osaka (27), a prefecture without its own map, holds Namba (forest scene). Asakusa is found. The holders
	/// of the selected and current place; the found places, carrier and spawn point the travel writes; the
	/// content of each place (battles, lessons, minigames, main and optional quests, races) and its saves.
	/// </summary>
	internal sealed class WorldScene : IDisposable
	{
		public readonly CutSceneScene Scenes = new CutSceneScene();
		/// <summary>
		/// Found and Carrier are assigned in the constructor because they come from
		/// SaveScene.NewSaveData with a save key and initial data, not from CreateInstance.
		/// </summary>
		public readonly LocationSaveDataHolder Found;
		public readonly PassengerCarrierSavedDataHolder Carrier;
		public readonly WordsSavedDataHolder Words = ScriptableObject.CreateInstance<WordsSavedDataHolder>();
		public readonly SpawnPointVariable SpawnPoint = ScriptableObject.CreateInstance<SpawnPointVariable>();
		public readonly PrefectureDataReactiveDataHolder SelectedPrefecture = ScriptableObject.CreateInstance<PrefectureDataReactiveDataHolder>();
		public readonly PrefectureDataReactiveDataHolder CurrentPrefecture = ScriptableObject.CreateInstance<PrefectureDataReactiveDataHolder>();
		public readonly LocationDataReactiveDataHolder SelectedLocation = ScriptableObject.CreateInstance<LocationDataReactiveDataHolder>();
		public readonly LocationDataReactiveDataHolder CurrentLocation = ScriptableObject.CreateInstance<LocationDataReactiveDataHolder>();
		/// <summary>
		/// Both prefectures get the one shared Locations list as their game locations, so each sees
		/// all four places, Namba included.
		/// </summary>
		public readonly PrefectureData Tokyo, Osaka;
		public readonly LocationData Asakusa, Ueno, Tsukiji, Namba;
		public readonly LocationDataList Locations = ScriptableObject.CreateInstance<LocationDataList>();
		public readonly PrefectureDataList Prefectures = ScriptableObject.CreateInstance<PrefectureDataList>();
		public readonly BattleSavedDataHolder Battles = ScriptableObject.CreateInstance<BattleSavedDataHolder>();
		public readonly LessonsSavedDataHolder Lessons = ScriptableObject.CreateInstance<LessonsSavedDataHolder>();
		public readonly MinigameSavedDataHolder Minigames = ScriptableObject.CreateInstance<MinigameSavedDataHolder>();
		public readonly QuestSaveDataHolder Quests = ScriptableObject.CreateInstance<QuestSaveDataHolder>();
		public readonly PlayFabLeaderboardSaveDataHolder Races = ScriptableObject.CreateInstance<PlayFabLeaderboardSaveDataHolder>();

		public WorldScene()
		{
			Found = Tests.SaveSystem.SaveScene.NewSaveData<LocationSaveDataHolder>("locations", 0, new SerializableLocationsSavedData());
			Carrier = Tests.SaveSystem.SaveScene.NewSaveData<PassengerCarrierSavedDataHolder>("carrier", 0, new SerializablePassengerCarrierSavedData());
			// The two saves are appended before Scenes.Save.Start so the loader picks them up;
			// entries already in the list are kept ahead of them.
			Scenes.Save.List.SetValue(Scenes.Save.List.Value.Concat(new BasicSaveData[] { Found, Carrier }).ToArray());
			// Only Tokyo gets a 32 x 32 map sprite and a main spawn point of its own; on Osaka
			// those fields stay unset.
			Tokyo = Asset<PrefectureData>("Tokyo", ("_index", 13), ("_minimapPosition", new Vector2(20, 30)),
				("_prefectureMap", Sprite.Create(null, new Rect(0, 0, 32, 32), Vector2.zero)), ("_mainLocationSpawnPoint", Spawn(5)));
			Osaka = Asset<PrefectureData>("Osaka", ("_index", 27), ("_minimapPosition", new Vector2(15, 20)));
			// Asakusa is the only place with content in every category; Q2 is flagged optional and
			// Q1 is not.
			Asakusa = Place("L1", Tokyo, "Asakusa", 1, Scenes.Town, 2, ("_isTown", true), ("_mapPosition", new Vector2(4, 4)), ("_sizeOnMap", 3),
				("_battles", new[] { Keyed<BattleData>("B1"), Keyed<BattleData>("B2") }),
				("_lessons", new[] { Keyed<SingleTopicLessonData>("T1"), Keyed<SingleTopicLessonData>("T2") }),
				("_minigames", new[] { Keyed<MinigameData>("M1") }),
				("_quests", new[] { Keyed<Quest>("Q1"), Keyed<Quest>("Q2", ("_isOptional", true)) }),
				("_racingPuzzle", new[] { Keyed<LeaderboardData>("R1") }));
			Ueno = Place("L2", Tokyo, "Ueno", 2, Scenes.Forest, 3, ("_isDistrict", true), ("_mapPosition", new Vector2(20, 10)),
				("_battles", new[] { Keyed<BattleData>("B3") }));
			// Tsukiji gets a null scene, so it is a place with no scene to load.
			Tsukiji = Place("L3", Tokyo, "Tsukiji", 3, null, 1, ("_mapPosition", new Vector2(10, 20)), ("_sizeOnMap", 2));
			Namba = Place("L4", Osaka, "Namba", 1, Scenes.Forest, 4);
			Locations.SetValue(new[] { Asakusa, Ueno, Tsukiji, Namba });
			// Osaka is listed first although Tokyo's index is lower, so anything reading this list
			// sees this order, not index order.
			Prefectures.SetValue(new[] { Osaka, Tokyo });
			// Each prefecture's display name comes from its asset name.
			foreach (var (prefecture, main) in new[] { (Tokyo, Asakusa), (Osaka, Namba) })
			{
				SerializedFields.Set(prefecture, "_prefectureName", GameText.FromText(prefecture.name));
				SerializedFields.Set(prefecture, "_mainLocation", main);
				SerializedFields.Set(prefecture, "_gameLocations", Locations);
				SerializedFields.Set(prefecture, "_wordSaveData", Words);
			}
			// Start runs once the save list is complete and every asset is linked; Asakusa is
			// unlocked only after it.
			Scenes.Save.Start();
			Found.Unlock(Asakusa);
			// These holders are not in the save list and are filled directly through Load: B1 with
			// 1500, B3 with 800, T1 and Q1 completed, M1 with 10. This leaves B2, T2 and Q2
			// without saved progress.
			Battles.Load(new SerializableBattleSavedData { B = new[] { new SerializableBattleData { K = "B1", S = 1500 }, new SerializableBattleData { K = "B3", S = 800 } } });
			Lessons.Load(new SerializableLessonsSavedData { C = new[] { "T1" } });
			Minigames.Load(new SerializableMinigameSavedData { M = new[] { new SerializableMinigameData { Key = "M1", Score = 10 } } });
			Quests.Load(new SerializableQuestSaveData { C = new[] { "Q1" } });
		}

		/// <summary>
		/// Caller fields come first and the fixed ones after, because Asset writes in order and a
		/// later entry for the same field wins; a caller passing _key or _scene here would be
		/// overwritten.
		/// </summary>
		private LocationData Place(string key, PrefectureData prefecture, string name, int index, SceneReferenceHolder scene, int spawnPoint,
			params (string, object)[] fields)
			=> Asset<LocationData>(name, fields.Concat(new (string, object)[] { ("_key", key), ("_prefecture", prefecture), ("_name", GameText.FromText(name)),
				("_indexInPrefecture", index), ("_scene", scene), ("_defaultSpawnPoint", Spawn(spawnPoint)), ("_wordSaveData", Words) }).ToArray());

		/// <summary>
		/// Each call builds a new asset, so Spawn(5) yields an object named Spawn5 holding 5,
		/// distinct from any other Spawn(5).
		/// </summary>
		private static SpawnPoint Spawn(int value) => Asset<SpawnPoint>("Spawn" + value, ("_spawnPoint", value));

		/// <summary>
		/// The key is both the asset name and the last field written, so Keyed&lt;Quest&gt;("Q2",
		/// ("_isOptional", true)) gives an asset named Q2 with _isOptional set and _key Q2.
		/// </summary>
		private static T Keyed<T>(string key, params (string, object)[] fields) where T : ScriptableObject
			=> Asset<T>(key, fields.Append(("_key", key)).ToArray());

		/// <summary>
		/// Fields are written in array order through SerializedFields.Set; when a field name
		/// repeats, the last value stays.
		/// </summary>
		private static T Asset<T>(string name, params (string field, object value)[] fields) where T : ScriptableObject
		{
			var asset = ScriptableObject.CreateInstance<T>();
			asset.name = name;
			foreach (var (field, value) in fields)
				SerializedFields.Set(asset, field, value);
			return asset;
		}

		public GameObject NewObject(string name, bool active = true) => Scenes.Save.NewObject(name, active);

		/// <summary>A component of the scene under the given parent, its fields set as the scene holds them.</summary>
		public T Add<T>(GameObject parent, string name, params (string field, object value)[] fields) where T : Component
			=> (T)Add(parent, name, typeof(T), fields);

		public Component Add(GameObject parent, string name, Type type, params (string field, object value)[] fields)
		{
			// A direct child with this name is reused, so repeated calls gather several components
			// on one object. Otherwise a new RectTransform object is parented with
			// worldPositionStays false, which keeps its local layout.
			var go = parent.transform.Find(name)?.gameObject;
			if (go == null)
			{
				go = new GameObject(name, typeof(RectTransform));
				go.transform.SetParent(parent.transform, false);
			}
			// Fields are set only after AddComponent returns; on an active object Unity has
			// already run the component's Awake and OnEnable by then.
			var component = go.AddComponent(type);
			foreach (var (field, value) in fields)
				SerializedFields.Set(component, field, value);
			return component;
		}

		/// <summary>
		/// throwOnError is true, so an unknown full name throws instead of returning null.
		/// </summary>
		public static Type GameType(string name) => typeof(LocationData).Assembly.GetType(name, true);

		public void Dispose() => Scenes.Dispose();
	}
}
