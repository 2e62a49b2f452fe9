/*
 * On click, builds a popup from the serialized blueprint through the PopupManager singleton. It
 * fills in the description and the yes/no labels and sets a confirm action that calls
 * Utils.ExitGame with _onlyNotify, then shows the popup.
 */
using UnityEngine;
using UITools;
using Tools;

namespace Popups.Views
{
   internal sealed class ExitGameWithConfirmationButton : BasicButton
   {
      [SerializeField] private bool     _onlyNotify;

      [Header("Popup")]
      [SerializeField] private PopupBlueprint _exitGamePopup;
      [SerializeField] private GameText    _description;
      [SerializeField] private GameText    _yes;
      [SerializeField] private GameText    _no;

      protected override void ClickAction()
      {
         ShowExitGamePopup();
      }

      private void ShowExitGamePopup()
      {
         MonoSingleton<PopupManager>
            .Instance
            .Create(_exitGamePopup)
            .SetDescription(_description)
            .SetCancelButtonText(_no)
            .SetConfirmationButtonText(_yes)
            .SetConfirmAction(() => Utils.ExitGame(_onlyNotify))
            .Show();
      }
   }
}
