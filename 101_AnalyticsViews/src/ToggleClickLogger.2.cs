/*
 * Logs a "ButtonClick" analytics event with a serialized key whenever the attached Toggle changes
 * while enabled. Awake caches the Toggle, OnEnable subscribes, and OnDisable and OnDestroy dispose
 * the subscription.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Analytics.Views
{
    [RequireComponent(typeof(Toggle))]
    internal sealed class ToggleClickLogger : MonoBehaviour
    {
        [SerializeField] private string _key;
        /// <summary>
        /// Assigning a new subscription disposes the previous one, so re-enabling does not stack
        /// listeners.
        /// </summary>
        private readonly SerialDisposable _disposable = new SerialDisposable();
        
        private Toggle _toggle;
        
        private void Awake()
        {
            _toggle = this.GetComponent<Toggle>();
        }

        private void OnEnable()
        {
            // Fires on every change, both on and off, and ignores the new value.
            _disposable.Disposable = _toggle.onValueChanged.AsObservable().Subscribe(_ =>
            {
                LogEvent();
            });
        }

        private void LogEvent()
        {
            AnalyticsManager.CurrentPlatform.LogEvent("ButtonClick", _key);
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }

        private void OnDestroy()
        {
            _disposable.Disposable?.Dispose();
        }
    }
}
