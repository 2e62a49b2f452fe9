/*
 * Holds the current tooltip model through its base container. It also exposes a separate open
 * stream, so listeners hear about each open as its own event.
 */
using System;
using Tools;
using UniRx;

namespace Tooltips
{
    public class TooltipModelContainer : ReactivePropertyDataContainer<TooltipModel>
    {
        private readonly Subject<TooltipModel> _onOpen = new();

        public IObservable<TooltipModel> OnOpen => _onOpen;

        /// <summary>
        /// Fires on every call, independently of the stored value. TooltipDisplayer calls SetValue
        /// first, so the container holds the new model when OnOpen fires.
        /// </summary>
        public void NotifyOpen(TooltipModel tooltipModel)
        {
            _onOpen.OnNext(tooltipModel);
        }
    }
}
