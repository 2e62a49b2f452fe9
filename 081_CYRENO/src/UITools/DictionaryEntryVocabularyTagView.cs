/*
 * Shows the tag only while the parent DictionaryEntryDataContainer holds a non-null entry that is
 * not grammar. A null entry hides it.
 */
using UniRx;

namespace UITools
{
    public class DictionaryEntryVocabularyTagView : WidgetWithContent
    {
        void Awake()
        {
            GetComponentInParent<DictionaryEntryDataContainer>()
                .Property
                .Subscribe(OnEntryChanged)
                .AddTo(gameObject);
        }

        void OnEntryChanged(DictionaryEntry entry)
        {
            Show(entry != null && !entry.IsGrammar);
        }
    }
}
