/*
 * On click or through IScreenOpener, opens each assigned screen in array order.
 */
namespace UIFlow
{
    public class OpenMultipleScreensButton : UITools.BasicButton, IScreenOpener
    {
#pragma warning disable 0649
        [UnityEngine.SerializeField]
        private UIScreen[] _screens;
#pragma warning restore 0649
        public void OpenScreen()
        {
            // Where two share a layer, the later one stays visible.
            foreach (var screen in _screens)
            {
                screen.Open();
            }
        }

        protected override void ClickAction() => OpenScreen();
    }
}
