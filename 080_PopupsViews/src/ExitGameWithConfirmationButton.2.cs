/*
 * On click, opens an exit popup built from the serialized blueprint and texts through the
 * PopupManager singleton; confirming it calls Utils.ExitGame with _onlyNotify.
 */
using UITools;
using UIFlow;

using UnityEngine;
using Tools;

namespace Popups.Views
{
    internal sealed class ExitGameWithConfirmationButton : BasicButton
    {
        [SerializeField] private bool _onlyNotify;
        [Header("Popup")]
        [SerializeField] private PopupBlueprint _exitGamePopup;
        [SerializeField] private GameText _description;
        [SerializeField] private GameText _yes;
        [SerializeField] private GameText _no;

        protected override void ClickAction()
        {
            ShowExitGamePopup();
        }

        private void ShowExitGamePopup()
        {
            // Show comes last, after the description, both button texts and the confirm action are
            // set; no cancel action is given, so "no" only uses the popup's own cancel handling.
            MonoSingleton<PopupManager>.Instance.Create(_exitGamePopup)
                .SetDescription(_description)
                .SetCancelButtonText(_no)
                .SetConfirmationButtonText(_yes)
                .SetConfirmAction(ExitGame)
                .Show();
        }

        private void ExitGame() 
        {
            Utils.ExitGame(_onlyNotify);
        }
    }
}
