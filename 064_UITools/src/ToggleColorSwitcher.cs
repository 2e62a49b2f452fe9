/*
 * Recolors through a sibling GameColorApplier by the on/off state of the nearest Toggle on this
 * object or its parents, using _enableColor when on and _disableColor when off.
 */
using UniRx;

namespace UITools
{
    using Tools;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(GameColorApplier))]
    public class ToggleColorSwitcher : MonoBehaviour
    {
        [SerializeField]
        private GameColor _enableColor;

        [SerializeField]
        private GameColor _disableColor;
        
        private GameColorApplier _colorApplier;


        private void Start()
        {
            _colorApplier = GetComponent<GameColorApplier>();
            var toggle = GetComponentInParent<Toggle>();
            // The reactive property made from onValueChanged has no value until the toggle
            // changes, so nothing is applied at Start. Equal repeated values are not passed on.
            toggle.onValueChanged.AsObservable().ToReactiveProperty().Subscribe(OnEnableStateChanged).AddTo(gameObject);
        }

        private void OnEnableStateChanged(bool enabled)
        {
            _colorApplier.OverrideColor(enabled ? _enableColor : _disableColor);
        }
    }
}
