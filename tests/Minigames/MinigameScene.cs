using System;
using System.Collections.Generic;
using System.IO;
using Minigames;
using SaveSystem;
using SceneTools;
using Tools;
using UnityEngine;

namespace Tests.Minigames
{
	/// <summary>
	/// What a minigame scene and its assets hold: the shared event hub, clock, lives, score and the
	/// minigame's data; the progress save over a folder of its own. Components are added as the
	/// scene would, with their serialized fields set.
	/// </summary>
	internal sealed class MinigameScene : IDisposable
	{
		public readonly MinigameEvents Events = ScriptableObject.CreateInstance<MinigameEvents>();
		public readonly GameClock Clock = ScriptableObject.CreateInstance<GameClock>();
		public readonly GameLife Life = ScriptableObject.CreateInstance<GameLife>();
		public readonly GameScoreVariable Score = ScriptableObject.CreateInstance<GameScoreVariable>();
		public readonly ZenModeReactiveVariable Zen = ScriptableObject.CreateInstance<ZenModeReactiveVariable>();
		public readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "minigames093-" + Guid.NewGuid().ToString("N"));

		/// <summary>
		/// The save slot the progress is written in, under the scene's folder.
		/// </summary>
		public const string Slot = "Slot1";

		private readonly List<GameObject> _objects = new List<GameObject>();

		public MinigameScene()
		{
			Directory.CreateDirectory(SaveFolder);
			SaveStorage.SetCurrent(new FileSystemSaveStorage(SaveFolder, SaveFolder));
		}

		public static MinigameData NewMinigame(string key, bool isHigherScoreBest = true, string scenePath = null)
		{
			var data = ScriptableObject.CreateInstance<MinigameData>();
			SerializedFields.Set(data, "_key", key);
			SerializedFields.Set(data, "_isHigherScoreBest", isHigherScoreBest);
			var scene = ScriptableObject.CreateInstance<SceneReferenceHolder>();
			SerializedFields.Set(scene, "_path", scenePath ?? key);
			SerializedFields.Set(data, "_scene", scene);
			return data;
		}

		/// <summary>
		/// The progress save, loaded from the scene's folder as the save manager would.
		/// </summary>
		public MinigameSavedDataHolder LoadSave()
		{
			var save = ScriptableObject.CreateInstance<MinigameSavedDataHolder>();
			SerializedFields.Set(save, "_saveFileName", "minigames");
			SerializedFields.Set(save, "_defaultValue", new SerializableMinigameSavedData());
			save.Load(Slot);
			return save;
		}

		public GameObject NewObject(string name)
		{
			var gameObject = new GameObject(name);
			_objects.Add(gameObject);
			return gameObject;
		}

		/// <summary>
		/// Adds the component on an inactive object, sets its fields, then activates it: Awake sees
		/// the fields as a scene's would.
		/// </summary>
		public T Add<T>(GameObject gameObject, params (string Field, object Value)[] fields) where T : Component
		{
			bool active = gameObject.activeSelf;
			gameObject.SetActive(false);
			var component = gameObject.AddComponent<T>();
			foreach (var (field, value) in fields)
			{
				SerializedFields.Set(component, field, value);
			}
			gameObject.SetActive(active);
			return component;
		}

		public T Add<T>(params (string Field, object Value)[] fields) where T : Component
			=> Add<T>(NewObject(typeof(T).Name), fields);

		public void Dispose()
		{
			foreach (var gameObject in _objects)
			{
				UnityEngine.Object.Destroy(gameObject);
			}
			PlayerLoop.RunFrames(1);
			SaveStorage.ResetToDefault();
			try
			{
				Directory.Delete(SaveFolder, true);
			}
			catch (IOException)
			{
			}
		}
	}
}
