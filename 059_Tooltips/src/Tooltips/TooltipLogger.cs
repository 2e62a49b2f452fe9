/*
 * Logs an analytics "Tooltip" event carrying the model's Tag each time a tooltip opens. The
 * subscription is made in Start and disposed with this GameObject.
 */
using Analytics;
using UniRx;
using UnityEngine;

namespace Tooltips
{
    internal sealed class TooltipLogger : MonoBehaviour
    {
        private void Start()
        {
            TooltipManager.Instance.TooltipOpenedObservable.Subscribe(OnTooltipOpened).AddTo(gameObject);
        }

        private void OnTooltipOpened(TooltipModel tooltip)
        {
            // The Tag is "none" unless the tooltip was built with SetTag.
            AnalyticsManager.CurrentPlatform.LogEvent("Tooltip", tooltip.Tag);
        }
    }
}
