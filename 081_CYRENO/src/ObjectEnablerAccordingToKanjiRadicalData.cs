/*
 * Shows its content only while the parent container holds a radical and hides it when the value is
 * null, subscribing from Awake.
 */
using Tools;
using UITools;
using UniRx;
using UnityEngine;
using UnityEngine.Assertions;

internal sealed class ObjectEnablerAccordingToKanjiRadicalData : WidgetWithContent
{
    private void Awake()
    {
        GetComponentInParent<KanjiRadicalModelReactiveDataContainer>().Property
            .Subscribe(RefreshView)
            .AddTo(gameObject);
    }

    private void RefreshView(KanjiRadicalModel radical)
    {
        Show(radical != null);
    }
}
