using SceneTools;
using Tools;
using SceneTools.CutScene;
using UITools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Show the skip demo button only if it is the first cutscene, and if we are NOT in the demo.
/// This is because on the demo, there is no need to skip it, and you cannot start the full game without skipping the demo
/// </summary>
public class SkipDemoButtonInCutSceneDisplayView : WidgetWithContent
{
	[SerializeField] private CutSceneData _firstCutScene;

	void Awake()
	{
		// Destroy it gameObject if it's the demo
		if (Utils.IsDemo())
		{
			// In the demo the button is destroyed before it subscribes, so only the full game can
			// show it.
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
		// Only the assigned first cutscene shows it; anything else, null included, hides it.
		Show(cutSceneData == _firstCutScene);
	}
}
