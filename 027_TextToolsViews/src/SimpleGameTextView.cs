/*
 * Mirrors the game text held by a parent container into this label, showing an empty string while
 * it is null.
 */
using UniRx;
using System;
using UnityEngine;
using UITools;
using Tools;
using TMPro;

namespace TextTools.Views
{
    internal sealed class SimpleGameTextView : BasicText
    {
        private void Start()
        {
            GetComponentInParent<GameTextDataContainer>().Property.Subscribe(gt =>
            {
                SetText(gt == null ? "" : gt.ToString());
            }).AddTo(gameObject);
        }
    }
}
