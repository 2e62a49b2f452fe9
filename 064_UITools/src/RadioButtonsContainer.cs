/*
 * Makes child ReactiveSelectableButtons, including inactive ones, act as a radio group: whenever
 * one becomes selected, every other one is deselected.
 */
using System;
using UniRx;
using UnityEngine;

namespace UITools
{
    [Obsolete]
    public class RadioButtonsContainer : MonoBehaviour
    {
        ReactiveSelectableButton[] _elements;

        void Awake()
        {
            _elements = GetComponentsInChildren<ReactiveSelectableButton>(true);

            foreach (var element in _elements)
            {
                // Only true values pass this filter, so deselecting the others in
                // OnElementSelected does not feed back into this handler.
                element.IsSelected.Where(s => s)
                    .Subscribe(_ => OnElementSelected(element))
                    .AddTo(gameObject);
            }
        }

        void OnElementSelected(ReactiveSelectableButton selectedElement)
        {
            foreach (var element in _elements)
            {
                if (element != selectedElement)
                    element.Select(false);
            }
        }
    }
}
