/*
 * Renders the parent container's kana as text, or an empty string for null. It optionally adds a
 * speaker or calligraphy decoration and optionally applies the hiragana or katakana color.
 */
using System;
using UniRx;
using UnityEngine;
using TextTools;

namespace Japanese
{
    public class KanaView : BasicText
    {
        [SerializeField] private bool _withSpeaker = default;
        [SerializeField] private bool _withCalligraphy = default;
        [SerializeField] private bool _withColor = default;

        protected override void Awake()
        {
            base.Awake();
            GetComponentInParent<KanaDataContainer>().Property.Subscribe(RefreshText).AddTo(gameObject);
        }

        private void RefreshText(Kana kana) => SetText(GetText(kana));
        
        private string GetText(Kana kana)
        {
            if (kana == null) return "";

            var txt = kana.Value;
            var color = GetColor(kana.IsHiragana);
            // Each decoration starts from the raw kana value, so calligraphy replaces the speaker
            // version when both flags are set. A decoration gets the script color only with
            // _withColor; otherwise it uses the parameterless GetColor.
            if (_withSpeaker) txt = kana.Value.WithSpeaker(_withColor ? color : GetColor());
            if (_withCalligraphy) txt = kana.Value.WithCalligraphy(_withColor ? color : GetColor());
            return _withColor ? txt.Color(color) : txt;
        }

        private Color GetColor(bool isHiragana) => isHiragana ? ColorConstants.Instance.HiraganaColor : ColorConstants.Instance.KatakanaColor;
    }
}
