/*
 * Shows its content only while neither the skin selection panel nor the colour selection panel is
 * visible, and hides it as soon as either opens.
 */
using System;
using UIFlow;
using UITools;
using UniRx;
using UnityEngine;

namespace Tools2D.Skin.Views
{
    public class SkinPickerDisplayer : WidgetWithContent
    {
        [SerializeField] 
        private UIScreen _skinSelectionPanel;

        [SerializeField]
        private UIScreen _colorSelectionPanel;

        private void Start()
        {
            _skinSelectionPanel.IsVisible.CombineLatest(_colorSelectionPanel.IsVisible, 
                (v, vv) => (v, vv)).Subscribe(t => { Show(!t.v && !t.vv); }).AddTo(gameObject);
        }
    }
}
