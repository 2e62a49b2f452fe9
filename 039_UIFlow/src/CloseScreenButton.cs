/*
 * On click, closes the assigned screen and everything stacked above its last entry.
 */
using UnityEngine;
using UITools;

namespace UIFlow
{
    public class CloseScreenButton : BasicButton
    {
        [SerializeField]
        private UIScreen _screen;

        protected override void ClickAction()
        {
            _screen.Close();
        }
    }
}
