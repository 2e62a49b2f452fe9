/*
 * On click, creates a popup from the serialized blueprint through the PopupManager singleton and
 * sets its description. It adds the title and confirmation label only when those optional texts
 * are assigned, then shows the popup.
 */
using UITools;
using Tools;
using UnityEngine;

namespace Popups
{
   internal sealed class OpenBasicInfoPopupButton : BasicButton
   {
      [SerializeField] private GameText    _description;
      [SerializeField] private PopupBlueprint _popup;

      [Header("Optional")]
      [SerializeField] private GameText _title;
      [SerializeField] private GameText _okButton;

      protected override void ClickAction()
      {
         ShowPopup();
      }

      private  void ShowPopup()
      {
         var popupBuilder = MonoSingleton<PopupManager>
            .Instance
            .Create(_popup);

         popupBuilder.SetDescription(_description);

         if (_title != null)
            popupBuilder.SetTitle(_title);

         if (_okButton != null)
            popupBuilder.SetConfirmationButtonText(_okButton);

         popupBuilder.Show();
      }
   }
}
