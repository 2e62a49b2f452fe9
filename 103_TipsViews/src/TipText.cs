/*
 * Displays the current tip's text from the nearest parent container, listening only while enabled
 * and showing an empty string when no tip is set.
 */
using TextTools;
using UniRx;
using UnityEngine;

namespace Tips.Views
{
    public class TipText : BasicText
    {
        private readonly SerialDisposable _disposable = new SerialDisposable();
        protected override void Awake()
        {
            base.Awake();
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            // Assigning replaces and disposes any earlier subscription.
            _disposable.Disposable = GetComponentInParent<TipDataContainer>().Property.Subscribe(RefreshView);
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }

        private void RefreshView(Tip tip)
        {
            SetText(tip == null ? "" : tip.Text);
        }
    }
}
