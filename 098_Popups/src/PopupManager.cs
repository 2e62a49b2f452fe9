/*
 * Singleton entry point that starts popup builders and lazily adds one shared displayer to its own
 * GameObject.
 */
using Tools;
using UnityEngine;

namespace Popups
{
    public class PopupManager : MonoSingleton<PopupManager>
    {
        private PopupDisplayer _popupDisplayer;

        public PopupBuilder Create(PopupBlueprint blueprint)
        {
            // Positional arguments fill Description through CancelAction with empty strings or
            // null, and every later field takes its record default; for example,
            // ClosePopupOnCancel is true and HasFooterButton is false.
            var model = new PopupModel("", null, "", "", null, null);
            return new PopupBuilder(model,blueprint, GetPopupDisplayer());
        }

        private PopupDisplayer GetPopupDisplayer()
        {
            if (_popupDisplayer == null)
            {
                _popupDisplayer = gameObject.AddComponent<PopupDisplayer>();
            }

            return _popupDisplayer;
        }
    }
}
