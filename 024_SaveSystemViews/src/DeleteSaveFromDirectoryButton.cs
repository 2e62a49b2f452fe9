/*
 * Button that deletes the save in the directory supplied by its model once the player confirms in
 * a warning popup, then plays a delete sound if one is enabled.
 */
using Tools;
using UITools;
using UnityEngine;
using Popups;

namespace SaveSystem.Views
{
	public class DeleteSaveFromDirectoryButton : BasicButton
	{
		[SerializeField] private GameText _confirmationText;
		[SerializeField] private GameText _yesText;
		[SerializeField] private GameText _noText;
		[SerializeField] private PopupBlueprint _blueprint;
		[SerializeField] private Sprite _warning;
		[SerializeField] private Optional<GameSound> _deleteSound;

		protected override void ClickAction()
		{
			// The path is read at click time and captured by the confirm callback, so the popup
			// deletes the directory that was current when it opened.
			string directory = this.GetModel<ISaveDirectoryPath>().SaveDirectoryPath;
			OpenConfirmationPopup(directory);
		}

		private void OpenConfirmationPopup(string directory)
		{
			MonoSingleton<PopupManager>.Instance.Create(_blueprint)
				.SetImage(_warning)
				.SetDescription(_confirmationText)
				.SetConfirmationButtonText(_yesText)
				.SetCancelButtonText(_noText)
				.SetConfirmAction(() => DeleteSave(directory))
				.Show();
		}

		private void DeleteSave(string directory)
		{
			Singleton<SaveManager>.Instance.DeleteSave(directory);

			if (_deleteSound.Enabled)
			{
				Singleton<UIButtonSoundPlayer>.Instance.PlaySound(_deleteSound.Value);
			}
		}
	}
}
