/*
 * Displays the stroke count of the parent container's kana, or a blank text when the kana is null.
 */
using Localization;
using Tools;
using TextTools;
using UniRx;
using UnityEngine;

namespace Japanese
{
    public class KanaStrokeCountView : BasicText
    {
        private const string StrokeLocalizationKey = "Strokes: #VALUE";

        protected override void Awake()
        {
            base.Awake();
            GetComponentInParent<KanaDataContainer>().Property.Subscribe(OnKanaChanged).AddTo(gameObject);
        }

        private void OnKanaChanged(Kana kana)
        {
            if (kana == null) SetText("");
            else
            {
                // The #VALUE placeholder in the localized text is replaced by the count; with the
                // key text itself, 3 strokes gives "Strokes: 3".
                var txt = new LocalizedString(StrokeLocalizationKey).Replace("#VALUE", kana.GetStrokes().ToString());
                SetText(txt);
            }
        }
    }
}
