using Tools;
using UnityEngine;

namespace SceneTools
{
	/// <summary>
	/// Sends the player to a scene through the scene loader.
	/// </summary>
	public class SceneTeleporter : MonoBehaviour, ISceneLoader
	{
		private IScene _scene;
		private int _spawnPoint = -1;

		/// <summary>
		/// The scene the next LoadScene goes to; a spawn point of -1 keeps the scene's default one.
		/// </summary>
		public void OverrideScene(IScene scene, int spawnPoint)
		{
			_scene = scene;
			_spawnPoint = spawnPoint;
		}

		public void LoadScene()
		{
			MonoSingleton<SceneLoader>.Instance.LoadScene(_scene.ScenePath);
		}
	}
}
