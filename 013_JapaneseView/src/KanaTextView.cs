/*
 * Text that mirrors the parent KanaDataContainer's kana value, subscribing in Start and disposing
 * with the game object; a null kana shows empty text.
 */
using TextTools;
using UniRx;

namespace Japanese.View
{
    public class KanaTextView : BasicText
    {
        void Start()
        {
            GetComponentInParent<KanaDataContainer>().Property.Subscribe(OnKanaChanged).AddTo(gameObject);
        }

        void OnKanaChanged(Kana kanaData)
        {
            SetText(kanaData == null ? "" : kanaData.Value);
        }
    }
}
