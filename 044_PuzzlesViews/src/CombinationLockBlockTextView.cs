/*
 * Shows the enclosing combination lock block's current answer as text. It subscribes to the parent
 * container's CurrentAnswer stream while enabled and drops that subscription when disabled.
 */
namespace Puzzles.Views
{
    using System;
    using TextTools;
    using UniRx;

    internal sealed class CombinationLockBlockTextView : BasicText
    {
        private readonly SerialDisposable _disposable = new SerialDisposable();


        protected override void Awake()
        {
            base.Awake();
            // Tying the SerialDisposable to the GameObject ends any live subscription when the
            // object is destroyed.
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            // Assigning a new subscription disposes the previous one, and the parent container is
            // looked up again on each enable.
            _disposable.Disposable = GetComponentInParent<CombinationLockBlockDataContainer>()
                .CurrentAnswer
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
    }
}
