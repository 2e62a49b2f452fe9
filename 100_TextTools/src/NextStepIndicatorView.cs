/*
 * Indicator hidden at start and whenever typing begins. After each typed page it is shown unless
 * that page is the text's last, signalling that more pages follow.
 */
using Tools;
using UniRx;
using UnityEngine;
using UITools;

namespace TextTools
{
    internal sealed class NextStepIndicatorView : WidgetWithContent
    {
        [SerializeField] private TextTyper _typer;

        private void Start()
        {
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
