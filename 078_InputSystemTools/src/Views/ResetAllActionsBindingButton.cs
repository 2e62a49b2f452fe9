/*
 * Button that asks for confirmation before resetting all bindings. A click creates a popup from
 * the blueprint through the shared popup manager and fills in its description, image and button
 * labels. Only the confirm action calls the save holder's reset of all actions; cancelling changes
 * nothing.
 */
using Popups;
using Tools;
using UITools;
using UnityEngine;

namespace InputSystemTools.Views
{
	public class ResetAllActionsBindingButton : BasicButton
	{
		#region SERIALIZED METHODS

		[SerializeField] private InputSystemTools.Binding.ControlBindingSaveDataHolder _saveData;
		[SerializeField] private PopupBlueprint _confirmationPopup;
		[SerializeField] private GameText _confirmationText;
		[SerializeField] private Sprite _warningImage;
		[SerializeField] private GameText _cancel;
		[SerializeField] private GameText _yes;

		#endregion

		protected override void ClickAction()
		{
			var popup = MonoSingleton<PopupManager>.Instance.Create(_confirmationPopup)
				.SetDescription(_confirmationText)
				.SetImage(_warningImage)
				.SetConfirmationButtonText(_yes)
				.SetCancelButtonText(_cancel)
				.SetConfirmAction(() => { ResetAll(); });

			popup.Show();
		}

		private void ResetAll()
		{
			_saveData.ResetAllToDefault();
		}
	}
}
