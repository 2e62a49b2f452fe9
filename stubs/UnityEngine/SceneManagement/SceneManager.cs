// Stand-in for UnityEngine.SceneManagement: LoadScene destroys the scene's objects but those kept by
// DontDestroyOnLoad, builds what the scene holds with the code registered for its name, if any, and
// raises sceneLoaded; LoadSceneAsync does so at the next frame, held back while allowSceneActivation is false.
// An additive load keeps the scenes already open; UnloadSceneAsync destroys one scene's objects at the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public readonly struct Scene
	{
		public Scene(string name) => this.name = name;
		public string name { get; }
		/// <summary>The scene asset's path, as Unity gives it for a scene saved under Assets/Scenes.</summary>
		public string path => name == null ? null : "Assets/Scenes/" + name + ".unity";
	}

	public static class SceneManager
	{
		private static readonly List<string> BuildScenes = new List<string>();
		private static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		internal static string ActiveSceneName { get; private set; } = "Main";

		/// <summary>The scenes open, the active one first.</summary>
		private static readonly List<string> OpenScenes = new List<string> { "Main" };

		public static int sceneCount => OpenScenes.Count;

		public static Scene GetSceneAt(int index) => new Scene(OpenScenes[index]);

		/// <summary>The scene a new object belongs to: the scene being built, else the active scene.</summary>
		internal static string OpeningSceneName => _buildingScene ?? ActiveSceneName;

		private static string _buildingScene;

		/// <summary>Registers what the scene holds: the code run to build it when it loads.</summary>
		public static void RegisterScene(string name, Action build)
		{
			if (!BuildScenes.Contains(name))
				BuildScenes.Add(name);
			Builders[name] = build;
		}

		public static Scene GetActiveScene() => new Scene(ActiveSceneName);

		public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

		/// <summary>Takes a scene's name or its path (Assets/Scenes/Name.unity), as Unity does.</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			sceneName = NameOf(sceneName);
			if (mode == LoadSceneMode.Single)
			{
				foreach (var go in GameObject.All.Where(g => g.transform.parent == null && !g.KeptOnLoad && !g.IsAsset).ToArray())
					go.DestroyNow();
				ActiveSceneName = sceneName;
				OpenScenes.Clear();
			}
			if (!OpenScenes.Contains(sceneName))
				OpenScenes.Add(sceneName);
			_buildingScene = sceneName;
			if (Builders.TryGetValue(sceneName, out var build))
				build();
			_buildingScene = null;
			sceneLoaded?.Invoke(new Scene(sceneName), mode);
		}

		/// <summary>
		/// Loads the scene at the next frame, or, with allowSceneActivation set to false meanwhile, at the first frame after it is set back to true.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var operation = new AsyncOperation { isDone = false };
			Action nextFrame = null;
			nextFrame = () =>
			{
				if (!operation.allowSceneActivation)
					return;
				operation.isDone = true;
				PlayerLoop.InputUpdate -= nextFrame;
				LoadScene(sceneName, mode);
			};
			PlayerLoop.InputUpdate += nextFrame;
			return operation;
		}

		/// <summary>Destroys the objects of the scene (named or by path) at the next frame.</summary>
		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			sceneName = NameOf(sceneName);
			var operation = new AsyncOperation { isDone = false };
			Action nextFrame = null;
			nextFrame = () =>
			{
				PlayerLoop.InputUpdate -= nextFrame;
				foreach (var go in GameObject.All.Where(g => g.transform.parent == null && !g.IsAsset && g.scene.name == sceneName).ToArray())
					go.DestroyNow();
				OpenScenes.Remove(sceneName);
				operation.isDone = true;
			};
			PlayerLoop.InputUpdate += nextFrame;
			return operation;
		}

		private static string NameOf(string sceneName) =>
			sceneName.EndsWith(".unity") ? System.IO.Path.GetFileNameWithoutExtension(sceneName) : sceneName;
	}
}
