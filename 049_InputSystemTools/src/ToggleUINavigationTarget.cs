using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

namespace InputSystemTools
{
    /// <summary>
    /// The required Toggle is the selectable, and its pointer clicks serve as the action event.
    /// </summary>
    [RequireComponent(typeof(Toggle))]
    public class ToggleUINavigationTarget : BaseUINavigationTarget
    {
        private Toggle _toggle;

        protected override Selectable GetSelectable()
        {
            _toggle = GetComponent<Toggle>();
            return _toggle;
        }

        // On ne peut pas avoir de onClick sur un toggle, on recupere donc un evenement pour savoir quand il a ete actif
        protected override IObservable<Unit> SelectableActionObservable() => _toggle.OnPointerClickAsObservable().Select(_ => Unit.Default);

        
    }
}
