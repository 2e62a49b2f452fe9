/*
 * Writes a serialized game text into the label on enable and, if dynamic, rewrites it each time
 * the text's dictionary flag turns true.
 */
using UniRx;
using UnityEngine;
using Tools;

namespace TextTools.Views
{
    internal sealed class GameTextApplier : BasicText
    {
        [SerializeField]
        private GameText _gameText = default;

        [SerializeField]
        private bool _dynamic = default;

        private SerialDisposable _disposable;

        protected override void Awake()
        {
            base.Awake();

            if (_dynamic)
            {
                // Exists only in dynamic mode; AddTo disposes it with the game object.
                _disposable = new SerialDisposable();
                _disposable.AddTo(gameObject);
            }
        }

        private void OnEnable()
        {
            RefreshText();

            if (_dynamic)
            { 
                // Assigning replaces and disposes any previous subscription.
                _disposable.Disposable = _gameText.IsDictionaryDirty.Where(d => d).Subscribe(_ => RefreshText());
            }
        }

        private void RefreshText()
        {
            SetText(_gameText);
        }

        private void OnDisable()
        {
            if (_dynamic)
            {
                _disposable.Disposable?.Dispose();
            }
        }
    }
}
