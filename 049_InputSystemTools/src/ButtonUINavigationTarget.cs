/*
 * Uses a `Button` as the navigation target: `GetSelectable` caches the required `Button`, and its
 * `onClick` stream is the activation that selects this target.
 */
using System;
using UniRx;
using UnityEngine.UI;

namespace InputSystemTools
{
    [UnityEngine.RequireComponent(typeof(Button))]
    public class ButtonUINavigationTarget : BaseUINavigationTarget
    {
        private Button _button;
        
        protected override Selectable GetSelectable()
        {
            _button = GetComponent<Button>();
            return _button;
        }

        protected override IObservable<Unit> SelectableActionObservable()
        {
            return _button.onClick.AsObservable();
        }
    }
}
