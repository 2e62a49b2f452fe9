/*
 * Scales the sibling ScrollRect's scroll sensitivity by the multiplier in UIOptions. With
 * _isDynamic set, it follows the option for as long as the component is enabled; otherwise it
 * reads the option once on each enable.
 */
namespace UITools
{
    using Tools;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;

    [DisallowMultipleComponent]
    [RequireComponent(typeof(ScrollRect))]
    public class ScrollSensitivityApplier : MonoBehaviour
    {
        [SerializeField]
        private bool _isDynamic;
        
        private ScrollRect _scrollRect;
        private float _defaultValue;

        private readonly SerialDisposable _disposable = new();

        private void Awake()
        {
            _scrollRect = GetComponent<ScrollRect>();
            // The inspector value captured here is the fixed base that each multiplier scales, so
            // repeated updates never compound.
            _defaultValue = _scrollRect.scrollSensitivity;
        }

        private void OnEnable()
        {
            if (_isDynamic)
            {
                // Replacing the SerialDisposable's content drops any earlier subscription, so
                // re-enabling never stacks listeners.
                _disposable.Disposable = UIOptions.Instance.ScrollSensitivity.Property.Subscribe(RefreshScrollSensitivity);
                return;
            }
            
            // Static mode does not track later option changes until the component is enabled
            // again.
            RefreshScrollSensitivity(UIOptions.Instance.ScrollSensitivity.Value);
        }

        private void OnDisable()
        {
            if (_isDynamic)
            {
                _disposable.Disposable?.Dispose();
                return;
            }
        }

        private void RefreshScrollSensitivity(float multiplier)
        {
            // For example, a base of 20 with a multiplier of 1.5 gives 30.
            _scrollRect.scrollSensitivity = _defaultValue * multiplier;
        }
    }
}
