/*
 * Swaps the sibling Image's sprite by the on/off state of the nearest Toggle on this object or its
 * parents, _enableSprite when on and _disableSprite when off.
 */
namespace UITools
{
    using System;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(Image))]
    public class ToggleImageSwitcher : MonoBehaviour
    {
        [SerializeField]
        private Sprite _enableSprite;

        [SerializeField]
        private Sprite _disableSprite;
        
        private Image _image;

        private void Start()
        {
            _image = GetComponent<Image>();
            var toggle = GetComponentInParent<Toggle>();
            // Nothing is applied until the toggle's value first changes after Start, and repeated
            // equal values are dropped.
            toggle.onValueChanged.AsObservable().ToReactiveProperty().Subscribe(OnEnableStateChanged).AddTo(gameObject);
        }

        private void OnEnableStateChanged(bool enabled)
        {
            _image.sprite = enabled ? _enableSprite : _disableSprite;
        }
    }
}
