/*
 * Shows its content only while the parent KanaDataContainer holds a kana equal to the shared
 * KanaReactiveVariable. CombineLatest re-evaluates on a change to either one, and a null on either
 * side hides the content.
 */
using System;
using UniRx;
using Tools;
using UITools;
using UnityEngine;

namespace Japanese
{
    public class KanaSelectedEffectView : WidgetWithContent
    {
        [SerializeField] private KanaReactiveVariable _kanaVariable = default;

        private KanaDataContainer _data;

        private void Awake()
        {
            _data = GetComponentInParent<KanaDataContainer>();

            _data.Property.CombineLatest(_kanaVariable.Property,
               (data, kana) => ShouldShow(data, kana))
            .Subscribe(Show)
            .AddTo(gameObject);
        }

        private bool ShouldShow(Kana data, Kana kana) => data != null && kana != null && data.Equals(kana);
    }
}
