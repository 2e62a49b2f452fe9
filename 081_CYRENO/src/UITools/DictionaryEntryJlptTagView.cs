/*
 * Shows the JLPT tag with its text while the parent DictionaryEntryDataContainer holds an entry
 * with a JLPT value. A null entry or an empty value hides the tag.
 */
using TMPro;
using UniRx;

namespace UITools
{
    public class DictionaryEntryJlptTagView : WidgetWithContent
    {
        TMP_Text _text;

        void Awake()
        {
            _text = GetComponentInChildren<TMP_Text>(true);

            GetComponentInParent<DictionaryEntryDataContainer>()
                .Property
                .Subscribe(OnEntryChanged)
                .AddTo(gameObject);
        }

        void OnEntryChanged(DictionaryEntry entry)
        {
            if (entry == null || string.IsNullOrEmpty(entry.JLPT))
            {
                Show(false);
                return;
            }

            Show(true);
            // The text is written only when a value exists, so a hidden tag keeps its previous
            // text.
            _text.text = entry.JLPT;
        }
    }
}
