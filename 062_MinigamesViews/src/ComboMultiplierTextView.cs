/*
 * Shows the combo as "x" plus its count, for example "x3". A combo of zero or less clears the text
 * and leaves the color as it was. When the combo variable reports its maximum, the text takes the
 * max color; below the maximum it goes back to the default color.
 */
using Ralvizo.TextTools;
using Ralvizo.Tools;
using UniRx;
using UnityEngine;

namespace Minigames.Views
{
    internal sealed class ComboMultiplierTextView : BasicText
    {
        [SerializeField]
        private GameComboVariable _combo;

        [SerializeField]
        private GameColor _maxColor;

        private readonly SerialDisposable _disposable = new SerialDisposable();

        protected override void Awake()
        {
            base.Awake();
            // Binding the serial disposable to the GameObject releases any open subscription when
            // the object is destroyed.
            _disposable.AddTo(gameObject);
        }

        private void OnEnable()
        {
            _disposable.Disposable = _combo.CurrentCombo.Subscribe(RefreshView);
        }

        private void OnDisable()
        {
            _disposable.Disposable?.Dispose();
        }

        private void RefreshView(int combo)
        {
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
