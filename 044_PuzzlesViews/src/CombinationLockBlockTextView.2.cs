/*
 * Shows the enclosing combination lock block's current answer as text, subscribing to that
 * reactive answer only while enabled.
 */
using System;
using TextTools;
using UniRx;

namespace Puzzles.Views
{
    internal sealed class CombinationLockBlockTextView : BasicText
    {
        protected override void Awake()
        {
            base.Awake();
            _disposable.AddTo(gameObject);
        }
        
        private void OnEnable()
        {
            // Assigning to the serial disposable disposes any earlier subscription, so repeated
            // enables never stack subscriptions.
            _disposable.Disposable = GetComponentInParent<CombinationLockBlockDataContainer>().CurrentAnswer
                .Subscribe(OnAnswerChanged);
        }
        
        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }
        
        private void OnAnswerChanged(string answer)
        {
            SetText(answer);
        }
        
        private readonly SerialDisposable _disposable = new SerialDisposable();
    }
}
