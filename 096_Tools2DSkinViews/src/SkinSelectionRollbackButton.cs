/*
 * Rolls the skin selection back one step in a history handler and passes the serialized save flag
 * through to the rollback.
 */
namespace Tools2D.Skin.Views
{
    using Skin;
    using Tools;
    using UITools;
    using UnityEngine;
    using UniRx;

    public class SkinSelectionRollbackButton : BasicButton
    {
        [SerializeField] private SkinSelectionHistoryHandler _history;
        [SerializeField] private bool _save = false;

        private readonly SerialDisposable _disposable = new SerialDisposable();
        
        private void Awake()
        {
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            // The button is disabled at a count of 0 or 1 and enabled from 2 upward. For example,
            // a count of 2 enables it.
            _disposable.Disposable = _history.HistoryCountProperty.Subscribe(count => Enable(count > 1));
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }
        
        protected override void ClickAction()
        {
            _history.RollbackToPreviousState(_save);
        }
    }
}
