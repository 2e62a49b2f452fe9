/*
 * Tints the sibling TMP_Text with the hiragana or katakana color from ColorConstants whenever the
 * parent container's kana changes. A null kana keeps the previous color. Subscribing in Start lets
 * Awake cache the text first.
 */
using Tools;
using TMPro;
using UniRx;
using UITools;
using UnityEngine;

namespace Japanese
{
    [RequireComponent(typeof(TMP_Text))]
    public class KanaTextColorApplier : MonoBehaviour
    {
        private TMP_Text _text;

        private void Awake() => _text = GetComponent<TMP_Text>();

        private void Start()
        {
            GetComponentInParent<KanaDataContainer>().Property.Subscribe(RefreshView).AddTo(gameObject);
        }

        private void RefreshView(Kana kana)
        {
            if (kana == null) return;
            _text.color = kana.IsHiragana ? ColorConstants.Instance.HiraganaColor : ColorConstants.Instance.KatakanaColor;
        }
    }
}
