/*
 * Shows the current combo as a label such as "x3", and switches it to the max colour when the
 * combo variable reports its maximum. The subscription exists only while enabled, held in a serial
 * disposable that is bound to the GameObject.
 */
using System;
using Tools;
using TextTools;
using UniRx;
using UnityEngine;

namespace Minigames.Views
{
    sealed class ComboMultiplierTextView : BasicText
    {
        [SerializeField]
        private GameComboVariable _combo   = default;
        [SerializeField]
        private GameColor _maxColor = default;

        readonly SerialDisposable _disposable = new SerialDisposable();

        protected override void Awake()
        {
            base.Awake();
            _disposable.AddTo(gameObject);
        }

        void OnEnable()
        {
            _disposable.Disposable = _combo.CurrentCombo.Subscribe(RefreshView);
        }

        void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }

        private void RefreshView(int combo)
        {
            // Zero or negative combos blank the text and return before the colour step, so the
            // last colour is kept.
            if (combo <= 0)
            {
                SetText("");
                return;
            }
            SetText($"x{combo}");
            if (_combo.IsMax())
            {
                SetColor(_maxColor.Color);
            }
            else
            {
                ResetColorToDefault();
            }
        }
    }

}
