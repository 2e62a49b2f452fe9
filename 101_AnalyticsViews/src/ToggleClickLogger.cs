/*
 * Logs a "ButtonClick" event with the configured key each time the sibling Toggle's value changes,
 * subscribing only while the component is enabled.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Analytics.Views
{
    [RequireComponent(typeof(Toggle))]
    internal sealed class ToggleClickLogger : MonoBehaviour
    {
        private readonly SerialDisposable _disposable = new SerialDisposable();

        [SerializeField] private string _key = default;

        private Toggle _toggle;

        private void Awake() => _toggle = GetComponent<Toggle>();

        /// <summary>
        /// Assigning to the SerialDisposable disposes any previous subscription, so re-enabling
        /// never leaves two subscriptions active.
        /// </summary>
        private void OnEnable() => 
            _disposable.Disposable = _toggle.onValueChanged.AsObservable().Subscribe(_ =>
            {
                LogEvent();
            });

        private void LogEvent() => AnalyticsManager.CurrentPlatform.LogEvent("ButtonClick", _key);

        /// <summary>
        /// Disposing the subscription stops logging while the component is disabled; OnEnable
        /// subscribes again.
        /// </summary>
        private void OnDisable() => _disposable.Disposable?.Dispose();
        private void OnDestroy() => _disposable.Disposable?.Dispose();
    }
}
