/*
 * Each time the object is enabled, the Button stays non-interactable for _delaySec seconds, then a
 * UniRx timer makes it interactable again; disabling cancels the timer.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace UITools
{
    [RequireComponent(typeof(Button))]
    sealed class DisableButtonTemporarlyAfterEnable : MonoBehaviour
    {
        [SerializeField] float _delaySec = 0.35f;

        Button _button;
        IDisposable _timer;

        void Awake()
        {
            _button = GetComponent<Button>();
        }

        void OnEnable()
        {
            _button.interactable = false;
            _timer = Observable.Timer(TimeSpan.FromSeconds(_delaySec)).Subscribe(
                _ => _button.interactable = true
            );
        }

        void OnDisable()
        {
            // Disabling during the delay stops the callback, so the button stays locked until the
            // next enable restarts the delay.
            _timer?.Dispose();
            _timer = null;
        }
    }
}
