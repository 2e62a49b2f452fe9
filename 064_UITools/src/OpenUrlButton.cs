/*
 * Button that passes the serialized _url to Application.OpenURL on each click.
 */
using Tools;
using UnityEngine;
using UnityEngine.UI;

namespace UITools
{
    public class OpenUrlButton : BasicButton
    {
        [SerializeField] private string _url;

        protected override void ClickAction()
        {
            OpenURL();
        }
        
        private void OpenURL() 
        {
            Application.OpenURL(_url);
        }
    }
}
