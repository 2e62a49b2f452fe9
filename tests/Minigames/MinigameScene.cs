using System;
using System.Collections.Generic;
using System.IO;
using Minigames;
using SaveSystem;
using SceneTools;
using Tools;
using UITools.Animation;
using UnityEngine;
using UnityEngine.SceneManagement;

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

		/// <summary>
		/// The minigame's own scene, registered under a name of its own: when it loads (over the world), its root
		/// holds the unloader that closes it once the game is left.
		/// </summary>
		public MinigameData NewMinigameWithScene(string key)
		{
			string name = key + "093-" + Guid.NewGuid().ToString("N");
			SceneManager.RegisterScene(name, () => MinigameRoot = Add<MinigameSceneUnloader>(new GameObject(name), ("_events", Events)).gameObject);
			return NewMinigame(key, scenePath: "Assets/Scenes/" + name + ".unity");
		}

		/// <summary>The root of the minigame scene last loaded.</summary>
		public GameObject MinigameRoot { get; private set; }

		/// <summary>
		/// The Resources prefabs the scene loader covers the screen with, as the game ships them:
		/// "Singletons/ScreenFader" (0.5 s each way) and "Singletons/LoadingScreen".
		/// </summary>
		public static void RegisterCurtains()
		{
			var fader = Prefabs.Create("ScreenFader");
			fader.AddComponent<RectTransform>();
			var animator = fader.AddComponent<FadeAnimator>();
			SerializedFields.Set(animator, "_showDuration", 0.5f);
			SerializedFields.Set(animator, "_hideDuration", 0.5f);
			SerializedFields.Set(fader.AddComponent<ScreenFader>(), "_fadeAnimator", animator);
			Resources.Register("Singletons/ScreenFader", fader);
			var loading = Prefabs.Create("LoadingScreen");
			var content = new GameObject("Content");
			content.transform.SetParent(loading.transform, false);
			content.SetActive(false);
			SerializedFields.Set(loading.AddComponent<LoadingScreen>(), "_content", content);
			Resources.Register("Singletons/LoadingScreen", loading);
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
			UnityEngine.Object.Destroy(MinigameRoot);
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
