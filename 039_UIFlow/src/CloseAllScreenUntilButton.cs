/*
 * On click, asks the assigned screen's stack to close the screens stacked above it.
 */
using UnityEngine;
using UITools;

namespace UIFlow
{
    public class CloseAllScreenUntilButton : BasicButton
    {
        [SerializeField]
        private UIScreen _screen;

        protected override void ClickAction()
        {
            _screen.CloseAllScreenUntilMe();
        }
    }
}
