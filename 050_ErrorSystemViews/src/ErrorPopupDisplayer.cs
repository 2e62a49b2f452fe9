/*
 * Shows a popup for each error published by ErrorManager's OnError stream. Each popup is built
 * from the error's flags: Retry runs the error's retry action, and a footer button opens a support
 * email with the error code and text. When the error asks for it, the cancel button becomes an
 * exit-game button.
 */
using System.Text;
using Popups;
using Tools;
using UniRx;
using UnityEngine;

namespace ErrorSystem.Views
{
    // Displays the error popup when errors occur
    internal sealed class ErrorPopupDisplayer : MonoBehaviour
    {
        [SerializeField] private PopupBlueprint _popupBlueprint = null;
        [SerializeField] private Sprite _errorSprite = null;

        [SerializeField] private GameText _ok = null;
        [SerializeField] private GameText _contactSupportText = null;
        [SerializeField] private GameText _retryText = null;
        [SerializeField] private StringDataHolder _supportEmail = null;
        [SerializeField] private GameText _exitGameButtonText = null;
        [SerializeField] private GameText _emailBodyText = null;

        private void Start()
        {
            // AddTo ties the subscription to this GameObject, so it is disposed when the object is
            // destroyed.
            ErrorManager
                .Instance
                .OnError
                .Subscribe(DisplayErrorPopup)
                .AddTo(gameObject);
        }

        private void DisplayErrorPopup(IError error)
        {
            // Button texts are set unconditionally; only the SetHas flags decide whether confirm
            // and footer buttons appear.
            PopupBuilder popup = PopupManager.Instance
                .Create(_popupBlueprint)
                .SetImage(_errorSprite)
                .SetDescription(error.Text)
                .SetCancelButtonText(_ok)
                .SetHasConfirmButton(error.AllowRetry)
                .SetConfirmationButtonText(_retryText)
                .SetConfirmAction(error.RetryAction)
                .SetHasFooterButton(error.ShowContactSupport)
                .SetFooterButtonText(_contactSupportText)
                .SetFooterAction(()=>ShowContactSupportEmail(error));

            // This must come after the first SetCancelButtonText so the exit label replaces the OK
            // label.
            if (error.ShowExitGameButton)
                popup = popup.SetCancelButtonText(_exitGameButtonText).SetCancelAction(()=>Utils.ExitGame(false));

            popup.Show();
        }

        private void ShowContactSupportEmail(IError error)
        {
            // The recipient address comes from the serialized data holder.
            Utils.SendEmail(_supportEmail.Value, GetEmailSubject(error), GetEmailBody(error));
        }

        private string GetEmailSubject(IError error)
        {
            return "Wagotabi Error Report";
        }

        private string GetEmailBody(IError error)
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendLine(_emailBodyText);

            // Five blank lines leave room for the user's own text above the error details.
            for (int i = 0; i < 5; i++)
                builder.AppendLine();

            builder.AppendLine("--------------------------------");
            builder.AppendLine("Error Code: " + error.Code);
            builder.AppendLine("Error Message: " + error.Text);
            builder.AppendLine("--------------------------------");
            
            return builder.ToString();
        }
    }
}
