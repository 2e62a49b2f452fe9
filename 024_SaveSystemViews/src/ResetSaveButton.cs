/*
 * Button that starts a new game through the save manager when clicked.
 */
using Tools;
using UITools;
using UnityEngine;

namespace SaveSystem.Views
{
	public class ResetSaveButton : BasicButton
	{
		protected override void ClickAction()
		{
			Singleton<SaveManager>.Instance.StartNewGame();
		}
	}
}
