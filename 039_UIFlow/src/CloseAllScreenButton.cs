/*
 * On click, closes every screen on the assigned stack, from the top down.
 */
using UnityEngine;
using UITools;

namespace UIFlow
{
    public class CloseAllScreenButton : BasicButton
    {
        [SerializeField]
        private UIScreenStack _stack;
        protected override void ClickAction()
        {
            _stack.CloseAll();
        }
    }
}
