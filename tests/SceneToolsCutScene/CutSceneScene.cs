using System;
using System.Collections.Generic;
using SaveSystem;
using SceneTools;
using SceneTools.CutScene;
using Tests.SaveSystem;
using Tools;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Tests.SceneToolsCutScene
{
	/// <summary>
	/// The save scene of 042 with the scene assets a game holds: a town, a cut scene "intro" leading to the town's
	/// spawn point 2, and a forest; the scene-tag and seen-cut-scene save data in the save list; the scene loader
	/// in the first scene. Each scene asset's path names a scene of its own, built by the code registered for its name.
	/// </summary>
	internal sealed class CutSceneScene : IDisposable
	{
		public readonly SaveScene Save;
		public readonly SceneReferenceHolder Town;
		public readonly SceneReferenceHolder Forest;
		public readonly CutSceneData Intro;
		public readonly GameSceneList List;
		public readonly SceneTagSaveData SceneTag;
		public readonly CutSceneSavedDataHolder Seen;
		public readonly SceneLoader Loader;

		/// <summary>How many times each scene was built, by scene name.</summary>
		public readonly Dictionary<string, int> Built = new Dictionary<string, int>();

		private static int _scenes;

		public CutSceneScene(string dataPath = null)
		{
			Save = new SaveScene(dataPath);
			int id = ++_scenes;
			Town = NewScene<SceneReferenceHolder>("town", "Town015-" + id);
			Forest = NewScene<SceneReferenceHolder>("forest", "Forest015-" + id);
			SceneTag = SaveScene.NewSaveData<SceneTagSaveData>("scene", 0, new SerializableSceneTagSaveData());
			SerializedFields.Set(SceneTag, "_isCrypted", false);
			Seen = SaveScene.NewSaveData<CutSceneSavedDataHolder>("cutscenes", 0, new SerializableCutSceneData());
			SerializedFields.Set(Seen, "_isCrypted", false);
			Intro = NewScene<CutSceneData>("intro", "Intro015-" + id);
			SerializedFields.Set(Intro, "_text", GameText.FromText("Long ago, in a small town..."));
			SerializedFields.Set(Intro, "_savedData", Seen);
			SerializedFields.Set(Intro, "_nextSceneToLoad", Town);
			var spawnPoint = ScriptableObject.CreateInstance<SpawnPoint>();
			SerializedFields.Set(spawnPoint, "_spawnPoint", 2);
			SerializedFields.Set(Intro, "_targetSpawnPoint", spawnPoint);
			List = ScriptableObject.CreateInstance<GameSceneList>();
			SerializedFields.Set(List, "_scenes", new[] { Town, Forest, (SceneReferenceHolder)Intro });
			Save.List.SetValue(new BasicSaveData[] { Save.Duration, Save.Name, Save.Sessions, Save.PlayerId, SceneTag, Seen });

			Loader = MonoSingleton<SceneLoader>.Instance;
			SerializedFields.Set(Loader, "_sceneList", List);
			SerializedFields.Set(Loader, "_sceneTagSaveData", SceneTag);
		}

		private T NewScene<T>(string tag, string path) where T : SceneReferenceHolder
		{
			var scene = ScriptableObject.CreateInstance<T>();
			scene.name = path;
			SerializedFields.Set(scene, "_tag", tag);
			SerializedFields.Set(scene, "_path", "Assets/Scenes/" + path + ".unity");
			SceneManager.RegisterScene(path, () => Built[path] = BuiltCount(path) + 1);
			return scene;
		}

		public int BuiltCount(string path) => Built.TryGetValue(path, out int count) ? count : 0;

		/// <summary>
		/// What the cut-scene scene holds: the container on the scene's root, reading the saved scene tag
		/// from the list, and the preloader under it. Built when its scene loads.
		/// </summary>
		public CutSceneDataContainer NewCutSceneRoot(bool waitForSceneToBeLoaded = true)
		{
			var root = new GameObject("CutScene");
			root.SetActive(false);
			var container = root.AddComponent<CutSceneDataContainer>();
			SerializedFields.Set(container, "_waitForSceneToBeLoaded", waitForSceneToBeLoaded);
			SerializedFields.Set(container, "_saveData", SceneTag);
			SerializedFields.Set(container, "_gameCutSceneList", List);
			var preloader = new GameObject("Preloader");
			preloader.transform.SetParent(root.transform, false);
			preloader.AddComponent<CutSceneNextScenePreloader>();
			root.SetActive(true);
			return container;
		}

		/// <summary>The cut-scene scene's objects are built by the given code when it loads.</summary>
		public void OnIntroLoaded(Action build)
		{
			SceneManager.RegisterScene(Intro.name, () =>
			{
				Built[Intro.name] = BuiltCount(Intro.name) + 1;
				build();
			});
		}

		public string SeenJson => Seen.ReadSaveFileContent(Save.CurrentSlot);

		public void Dispose()
		{
			SceneManager.LoadScene("Main");
			Save.Dispose();
		}
	}
}
