// Stand-in for UnityEngine.SceneManagement: LoadScene destroys the scene's objects but those kept by
// DontDestroyOnLoad, builds what the scene holds with the code registered for its name, if any, and
// raises sceneLoaded.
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
		public int buildIndex => SceneManager.BuildIndexOf(name);
		public bool isLoaded => name != null;
		public bool IsValid() => name != null;

		public GameObject[] GetRootGameObjects()
		{
			var sceneName = name;
			return GameObject.All.Where(go => go.transform.parent == null && !go.IsAsset && go.scene.name == sceneName).ToArray();
		}
	}

	public static class SceneManager
	{
		private static readonly List<string> BuildScenes = new List<string>();
		private static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		internal static string ActiveSceneName { get; private set; } = "Main";

		/// <summary>Registers what the scene holds: the code run to build it when it loads.</summary>
		public static void RegisterScene(string name, Action build)
		{
			if (!BuildScenes.Contains(name))
				BuildScenes.Add(name);
			Builders[name] = build;
		}

		internal static int BuildIndexOf(string name) => BuildScenes.IndexOf(name);

		public static Scene GetActiveScene() => new Scene(ActiveSceneName);

		public static void LoadScene(int sceneBuildIndex) => LoadScene(BuildScenes[sceneBuildIndex]);

		public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (var go in GameObject.All.Where(g => g.transform.parent == null && !g.KeptOnLoad && !g.IsAsset).ToArray())
					go.DestroyNow();
				ActiveSceneName = sceneName;
			}
			if (Builders.TryGetValue(sceneName, out var build))
				build();
			sceneLoaded?.Invoke(new Scene(sceneName), mode);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			LoadScene(sceneName);
			return new AsyncOperation();
		}
	}
}
