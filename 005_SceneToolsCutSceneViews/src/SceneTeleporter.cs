using Tools;
using UnityEngine;

namespace SceneTools
{
	/// <summary>
	/// Sends the player to a scene through the scene loader, at the spawn point it hands on to the scene's
	/// spawn points through the spawn point variable.
	/// </summary>
	public class SceneTeleporter : MonoBehaviour, ISceneLoader
	{
		[SerializeField] private SpawnPointVariable _spawnPointVariable;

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
			if (_spawnPointVariable != null)
				_spawnPointVariable.Set(_spawnPoint > 0 ? _spawnPoint : SpawnPointVariable.Undefined);
			MonoSingleton<SceneLoader>.Instance.LoadScene(_scene.ScenePath);
		}
	}
}
