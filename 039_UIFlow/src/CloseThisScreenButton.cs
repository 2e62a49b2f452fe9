/*
 * On click, closes the screen of the nearest UIScreenDisplayer on this object or a parent.
 */
using UITools;

namespace UIFlow
{
    public class CloseThisScreenButton : BasicButton
    {
        private UIScreen _screen;

        private void Awake()
        {
            // Resolved once; requires such a displayer to exist.
            _screen = GetComponentInParent<UIScreenDisplayer>().Screen;
        }

        protected override void ClickAction()
        {
            _screen.Close();
        }
    }
}
