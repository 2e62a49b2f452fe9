/*
 * Indicator hidden at start and, after each typed page, shown unless the typer is on its first
 * page.
 */
using UniRx;
using UnityEngine;
using UITools;

namespace TextTools {
    internal sealed class PreviousStepIndicatorView : WidgetWithContent {
        [SerializeField] private TextTyper _typer;

        private void Start() {
            Show(false);
            _typer.OnPageTyped
                .Subscribe(_ => Show(!_typer.IsFirstPage))
                .AddTo(gameObject);
        }
    }
}
