/*
 * Button that opens a URL on click, using _betaUrl when Tools.Utils.IsBeta returns true and _url
 * otherwise.
 */
using UnityEngine;

namespace UITools
{
    public class OpenUrlBetaDependantButton : BasicButton
    {
        [SerializeField]
        private string _url;

        [SerializeField]
        private string _betaUrl;

        private string GetUrl()
        {
            return Tools.Utils.IsBeta() ? _betaUrl : _url;
        }

        protected override void ClickAction()
        {
            OpenURL();
        }

        private void OpenURL()
        {
            Application.OpenURL(GetUrl());
        }
    }
}
