/*
 * Text that shows the romanji of the kana in the parent KanaDataContainer, updating on each change
 * and showing empty text when the kana is null.
 */
using TextTools;
using UniRx;

namespace Japanese.View
{
    public class KanaRomanjiView : BasicText
    {
        protected override void Awake()
        {
            base.Awake();

            GetComponentInParent<KanaDataContainer>().Property.Subscribe(RefreshText).AddTo(gameObject);
        }

        private void RefreshText(Kana kana)
        {
            SetText(kana == null ? "" : kana.GetRomanjiText());
        }
    }
}
