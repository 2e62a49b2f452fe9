/*
 * Indicator that is hidden while typing and, once a page is typed, is shown only if the typer's
 * text has pages after the current one.
 */
using TMPro;
using UniRx;
using UnityEngine;
using UITools;

namespace TextTools {
    internal sealed class NextStepIndicatorView : WidgetWithContent {
        [SerializeField] private TextTyper _typer;

        private void Start() {
            Show(false);
            _typer.OnStartTyping
                .Subscribe(_ => Show(false))
                .AddTo(gameObject);
            
            _typer.OnPageTyped
                .Subscribe(_ => Show(!_typer.Text.IsLastPage()))
                .AddTo(gameObject);
        }
    }
}
