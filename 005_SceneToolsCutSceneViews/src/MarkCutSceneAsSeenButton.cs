/*
 * When clicked, this button marks the cut scene held by the parent container as seen in the
 * saved-data holder.
 */
using UITools;
using UnityEngine;

namespace SceneTools.CutScene.Views
{
	public class MarkCutSceneAsSeenButton : BasicButton
	{
		[SerializeField]
		private CutSceneSavedDataHolder _cutScenes;

		private CutSceneDataContainer _cutSceneData;

		private void Awake()
		{
			_cutSceneData = GetComponentInParent<CutSceneDataContainer>();
		}

		protected override void ClickAction()
		{
			_cutScenes.MarkAsSeen(_cutSceneData.CutScene.Value);
		}
	}
}
