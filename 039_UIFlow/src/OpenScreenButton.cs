/*
 * On click, opens one assigned screen, optionally after a one-frame delay. It either pushes the
 * screen or replaces the top one.
 */
using UnityEngine;
using UITools;
using UniRx;

namespace UIFlow
{
    public class OpenScreenButton : BasicButton, IScreenOpener
    {
#pragma warning disable 0649
        [SerializeField]
        private UIScreen _screen;

        [SerializeField]
        private bool _replace;

        [SerializeField]
        private bool _delayFrame;
#pragma warning restore 0649
        
        public void OpenScreen()
        {
            // Replace closes the stack's top screen first, but only when that screen shares this
            // screen's layer.
            if (_replace)
            {
                _screen.OpenWithReplace();
                return;
            }
            
            _screen.Open();
        }

        protected override void ClickAction()
        {
            if (_delayFrame)
            {
                // Defers the open by one frame with a UniRx frame timer.
                Observable.TimerFrame(1)
                          .Subscribe(_ => OpenScreen());
            }
            else
            {
                OpenScreen();
            }
        }
    }
}
