/*
 * On click, builds a popup from the serialized blueprint through the PopupManager singleton, sets
 * its description and shows it.
 */
using UITools;

using UnityEngine;
using Tools;

namespace Popups
{

    internal sealed class OpenBasicInfoPopupButton : BasicButton
    {
        [SerializeField] private GameText _description;
        [SerializeField] private PopupBlueprint _popup;


        // Optional

        [Header("Optional")]
        [SerializeField] private GameText _title;
        [SerializeField] private GameText _okButton;


        protected override void ClickAction()
        {
            ShowPopup();
        }

        private void ShowPopup()
        {
            PopupBuilder builder = MonoSingleton<PopupManager>.Instance.Create(_popup);
            builder.SetDescription(_description);
            // Title and OK text are passed only when assigned in the inspector; otherwise the
            // builder is told no title or button text.
            if (_title != null) builder.SetTitle(_title);
            if (_okButton != null) builder.SetConfirmationButtonText(_okButton);

            builder.Show();
        }
    }
}
