/*
 * Shows or hides this widget's content following the element's IsActive flag, whose current value
 * is applied as soon as it is subscribed.
 */
using System;
using Japanese;
using UITools;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(AnswerByBlockElementDataContainer))]
public class AnswerByBlockElementDisplayerView : WidgetWithContent
{
    private void Start()
    {
        var data = GetComponent<AnswerByBlockElementDataContainer>();
        data.IsActive.Subscribe(DisplayBlock).AddTo(gameObject);
    }

    private void DisplayBlock(bool show)
    {
        Show(show);
    }
}
