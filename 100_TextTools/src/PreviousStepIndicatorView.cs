/*
 * Indicator hidden at start, then shown after each typed page unless the typer is on its first
 * page. Typing start does not hide it.
 */
using Tools;
using UniRx;
using UnityEngine;
using UITools;

namespace TextTools
{
    internal sealed class PreviousStepIndicatorView : WidgetWithContent
    {
        [SerializeField] private TextTyper _typer;

        private void Start()
        {
            Show(false);
            _typer.OnPageTyped
                .Subscribe(_ => Show(!_typer.IsFirstPage))
                .AddTo(gameObject);
        }
    }
}
