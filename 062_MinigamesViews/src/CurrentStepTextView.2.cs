/*
 * Writes the current step number as text while enabled: enabling subscribes through a serial
 * disposable, disabling disposes that subscription, and the disposable is also released with the
 * GameObject.
 */
using System;
using UniRx;
using TextTools;
using Tools;

namespace Minigames.Views
{
    sealed class CurrentStepTextView : BasicText
    {
        [UnityEngine.SerializeField]
        private IntReactiveVariable _currentStep = default;

        readonly SerialDisposable _disposable = new SerialDisposable();

        protected override void Awake()
        {
            base.Awake();
            _disposable.AddTo(gameObject);
        }

        void OnEnable()
        {
            _disposable.Disposable = _currentStep.Property.Subscribe(step => SetText(step.ToString()));
        }

        void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }
    }
}
