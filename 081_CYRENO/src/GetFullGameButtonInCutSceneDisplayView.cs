using SceneTools;
using Tools;
using SceneTools.CutScene;
using UITools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Show the full game button only if it is the congratulation cutscene, and if we are in the demo. 
/// </summary>
public class GetFullGameButtonInCutSceneDisplayView : WidgetWithContent
{
	[SerializeField] private CutSceneData _congratCutScene;

	void Awake()
	{
		// Destroy it gameObject if it's not the demo
		if (!Utils.IsDemo())
		{
			// Outside the demo the button is destroyed before it subscribes, so it can never show.
			Destroy(gameObject);
			return;
		}

		// Subscribe to the current cutscene
		GetComponentInParent<CutSceneDataContainer>()
			.CutScene
			.Subscribe(OnCutSceneDataChanged)
			.AddTo(gameObject);
	}

	private void OnCutSceneDataChanged(CutSceneData cutSceneData)
	{
		// Only the assigned cutscene asset shows it; any other value, null included, hides it.
		Show(cutSceneData == _congratCutScene);
	}
}
