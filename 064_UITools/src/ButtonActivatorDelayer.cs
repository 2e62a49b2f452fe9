/*
 * Makes the sibling Selectable non-interactable each time the object is enabled and restores it
 * after _delaySec seconds, cancelling the pending timer if the object is disabled first.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace UITools
{
    [RequireComponent(typeof(Selectable))]
    internal sealed class ButtonActivatorDelayer : MonoBehaviour
    {
        [SerializeField] private float _delaySec = 1;

        /// <summary>
        /// Holds the current timer: assigning a new one disposes the previous one, and the holder
        /// itself is disposed with the GameObject.
        /// </summary>
        private readonly SerialDisposable _disposable = new SerialDisposable();
        private Selectable _selectable;

        private void Awake()
        {
            _disposable.AddTo(gameObject);
            _selectable = GetComponent<Selectable>();
        }

        private void OnEnable()
        {
            _selectable.interactable = false;
            _disposable.Disposable = Observable.Timer(TimeSpan.FromSeconds(_delaySec))
                .Subscribe(_ => { _selectable.interactable = true; });
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }
    }
}
