/*
 * Opens tooltips and tracks which ones are open. Unless the request is a sub-tooltip, Show first
 * closes every tracked tooltip. It then takes the pooled instance for the blueprint, or
 * instantiates one, and opens it two Update frames later with the builder's model. Show raises the
 * opened event and records the tooltip right away, before the delayed open runs.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UIFlow;
using UniRx;
using UnityEngine;

namespace Tooltips
{
    public class TooltipDisplayer : MonoBehaviour
    {
        private readonly Subject<TooltipModel> _onTooltipOpened = new();

        /// <summary>
        /// One instance per blueprint, created on first use and reused afterwards. Showing the same
        /// blueprint again reuses the same GameObject.
        /// </summary>
        private readonly Dictionary<TooltipBlueprint, GameObject> _tooltipsPool = new();

        /// <summary>
        /// Every tooltip shown since the last CloseAll. If the same blueprint is shown as a
        /// sub-tooltip, its single instance is listed twice.
        /// </summary>
        private readonly List<TooltipData> _currentTooltips = new();

        [UsedImplicitly(Reason = "Used in publisher")]
        public IObservable<TooltipModel> TooltipOpenedObservable => _onTooltipOpened;

        private void CloseCurrentTooltipsIfNeeded(TooltipBuilder newTooltip)
        {
            // A sub-tooltip opens on top of the tooltips already shown, so nothing is closed.
            if (newTooltip.Model.IsSubTooltip)
            {
                return;
            }

            CloseAll();
        }

        public void CloseAll()
        {
            foreach (var tooltip in _currentTooltips)
            {
                // Assumes every pooled prefab carries a UIScreenDisplayer at its root.
                tooltip.TooltipObject.GetComponent<UIScreenDisplayer>().Screen.Close();
            }

            _currentTooltips.Clear();
        }

        internal GameObject Show(TooltipBuilder builder)
        {
            CloseCurrentTooltipsIfNeeded(builder);
            var tooltip = CreateIfNeeded(builder.Blueprint);
            // Waits two Update frames before opening. The closure reads builder.Model only at that
            // point. AddTo ties the subscription to this GameObject, so it is disposed if the
            // displayer is destroyed first.
            Observable.TimerFrame(2, FrameCountType.Update).Subscribe(_ =>
            {
                tooltip.GetComponent<UIScreenDisplayer>().Screen.Open();
                var tooltipModelContainer = tooltip.GetComponent<TooltipModelContainer>();
                tooltipModelContainer.SetValue(builder.Model, false);
                tooltipModelContainer.NotifyOpen(builder.Model);
            }).AddTo(gameObject);

            // Observers receive the model as it was at Show time, which can differ from the model
            // the delayed open applies.
            _onTooltipOpened.OnNext(builder.Model);
            _currentTooltips.Add(new TooltipData(tooltip, builder.Blueprint));
            return tooltip;
        }

        private GameObject CreateIfNeeded(TooltipBlueprint blueprint)
        {
            if (_tooltipsPool.ContainsKey(blueprint))
            {
                return _tooltipsPool[blueprint];
            }

            // The new instance is parented under this displayer's transform.
            var tooltip = Instantiate(blueprint.GetPrefab(), transform);
            _tooltipsPool[blueprint] = tooltip;

            return tooltip;
        }

        private record TooltipData(GameObject TooltipObject, TooltipBlueprint Blueprint);
    }
}
