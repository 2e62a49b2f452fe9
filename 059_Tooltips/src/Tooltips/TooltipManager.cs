/*
 * Singleton entry point for tooltips. It lazily adds a TooltipDisplayer to its own GameObject the
 * first time either Create or the observable is used. This lets subscribers attach before any
 * tooltip is shown.
 */
using System;
using InputSystemTools;
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

namespace Tooltips
{
    public class TooltipManager : MonoSingleton<TooltipManager>
    {
        private TooltipDisplayer _displayer;

        public IObservable<TooltipModel> TooltipOpenedObservable => GetDisplayer().TooltipOpenedObservable;


        public TooltipBuilder Create(TooltipBlueprint blueprint)
        {
            // Every builder starts from the default model, with the current mouse UI position as
            // its click position.
            return new TooltipBuilder(new TooltipModel(), blueprint, GetDisplayer()).SetClickPosition(InputUtils.GetMouseUIPosition(false));
        }

        private TooltipDisplayer GetDisplayer()
        {
            // Unity's overloaded null check is also true for a destroyed displayer, so a new one
            // is added in that case too.
            if(_displayer == null)
            {
                _displayer = gameObject.AddComponent<TooltipDisplayer>();
            }

            return _displayer;
        }
    }
}
