/*
 * Whenever the parent container publishes a non-null cut scene, this types its text and points the
 * scene teleporter at its next scene and spawn point. A language change re-types the current text.
 * Both subscriptions end with the game object.
 */
using Localization;
using SceneTools;
using TextTools;
using UniRx;
using UnityEngine;

namespace SceneTools.CutScene.Views
{
	public class CutSceneView : MonoBehaviour
	{
		[SerializeField]
		private TextTyper _typer;
		
		[SerializeField]
		private SceneTeleporter _sceneTeleporter;

		private CutSceneDataContainer _data;

		private void Awake()
		{
			_data = GetComponentInParent<CutSceneDataContainer>();
		}

		private void Start()
		{
			_data.CutScene
				.Where(scene => scene != null)
				.Subscribe(Init)
				.AddTo(gameObject);
			
			LanguageOptions.Instance.OnLanguageChanged
				.Subscribe(_ => OnLanguageChanged())
				.AddTo(gameObject);
		}

		private void Init(CutSceneData cutScene)
		{
			ShowText(cutScene.Text);
			_sceneTeleporter.OverrideScene(cutScene.NextScene, cutScene.SpawnPointValue);
		}

		private void OnLanguageChanged()
		{
			// This reads the container's current value without a null check, so a cut scene must
			// already be held when the language changes.
			ShowText(_data.CutScene.Value.Text);
		}

		private void ShowText(string text)
		{
			_typer.Type(text);
		}
	}
}
