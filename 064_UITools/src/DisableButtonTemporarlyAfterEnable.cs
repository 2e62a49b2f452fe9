/*
 * Each enable blocks the sibling Button for _delaySec seconds (0.35 by default), then a timer
 * makes it interactable again; disabling cancels the timer.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace UITools
{
    [RequireComponent(typeof(Button))]
    internal sealed class DisableButtonTemporarlyAfterEnable : MonoBehaviour
    {
        [SerializeField] private float _delaySec = 0.35f;

        private Button _button;
        private IDisposable _timer;

        private void Awake()
        {
            _button = GetComponent<Button>();
        }

        private void OnEnable()
        {
            _button.interactable = false;
            _timer = UniRx.Observable.Timer(TimeSpan.FromSeconds(_delaySec))
                .Subscribe(_ => { _button.interactable = true; });
        }

        private void OnDisable()
        {
            // Stopping the pending callback means a later re-enable starts a fresh delay, so an
            // older timer cannot unlock the button early.
            _timer?.Dispose();
            _timer = null;
        }
    }
}
