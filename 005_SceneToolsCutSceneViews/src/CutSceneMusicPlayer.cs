/*
 * Plays a cut scene's music through the shared music player once the sibling data container
 * publishes a non-null cut scene, and releases that music asset on destroy. Awake caches the
 * container before Start subscribes.
 */
using AudioTools;
using Tools;
using UniRx;
using UnityEngine;

namespace SceneTools.CutScene.Views
{
	[RequireComponent(typeof(CutSceneDataContainer))]
	public class CutSceneMusicPlayer : MonoBehaviour
	{
		private CutSceneDataContainer _data;

		private void Awake()
		{
			_data = GetComponent<CutSceneDataContainer>();
		}

		private void Start()
		{
			_data.CutScene
				.Where(cutScene => cutScene != null)
				.Subscribe(OnCutSceneLoaded)
				.AddTo(gameObject);
		}

		private void OnCutSceneLoaded(CutSceneData cutScene)
		{
			if (cutScene.MusicRef != null)
			{
				var musicPlayer = SingletonFromAsset<GameMusicPlayer>.Instance;
				musicPlayer.PlayMusic(cutScene.MusicRef);
			}
		}

		private void OnDestroy()
		{
			// The implicit boolean test skips the release when the container holds no cut scene
			// value.
			if (_data.CutScene.Value)
			{
				_data.CutScene.Value.MusicRef.ReleaseAsset();
			}
		}
	}
}
