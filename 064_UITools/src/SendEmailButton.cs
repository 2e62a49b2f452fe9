/*
 * Button that passes the serialized address, subject and body to Utils.SendEmail on click.
 */
using Tools;
using UnityEngine;
using UnityEngine.UI;

namespace UITools
{
    public class SendEmailButton : BasicButton
    {
        [SerializeField] private string _destinationEmail;
        [SerializeField] private string _defaultSubject;
        [SerializeField] private string _defaultBody;

        protected override void ClickAction()
        {
            OpenMailApp();
        }

        void OpenMailApp()
        {
            Utils.SendEmail(_destinationEmail, _defaultSubject, _defaultBody);
        }
    }
}
