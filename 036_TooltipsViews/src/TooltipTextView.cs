/*
 * Mirrors the tooltip's text on each model change, passing null when there is no model; it never
 * hides itself.
 */
using TextTools;
using UniRx;
using UnityEngine;

namespace Tooltips.Views
{
    internal sealed class TooltipTextView : BasicText
    {
        private void Start()
        {
            GetComponentInParent<TooltipModelContainer>().Property.Subscribe(RefreshView).AddTo(gameObject);
        }

        private void RefreshView(TooltipModel tooltip)
        {
            SetText(tooltip?.Text);
        }
    }
}
