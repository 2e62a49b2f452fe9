/*
 * Displays the current step number as plain text. It subscribes on enable and drops the
 * subscription on disable, so the text stops updating while the component is inactive.
 */
using Ralvizo.TextTools;
using Ralvizo.Tools;
using UniRx;
using UnityEngine;

namespace Minigames.Views
{
    internal sealed class CurrentStepTextView : BasicText
    {
        [SerializeField]
        private IntReactiveVariable _currentStep;

        private readonly SerialDisposable _disposable = new SerialDisposable();

        protected override void Awake()
        {
            base.Awake();
            // Bound to the GameObject so a subscription still held at destruction is released.
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            _disposable.Disposable = _currentStep.Property.Subscribe(step => SetText(step.ToString()));
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }
    }
}
