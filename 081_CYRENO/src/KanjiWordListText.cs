/*
 * Lists the saved words that use the current kanji as one comma-separated text. Each word is
 * rendered through its display string, tagged with its key by ReplaceLinkId, and has each
 * occurrence of the kanji wrapped in the flash-card word color. A null kanji blanks the text.
 */
using System.Linq;
using UniRx;
using UnityEngine;
using TextTools;

public class KanjiWordListText : BasicText
{
    [SerializeField]
    WordsSavedDataHolder _wordsSaveData;

    void Start()
    {
        GetComponentInParent<KanjiModelReactiveDataContainer>().Property
            .Subscribe(OnModelChanged)
            .AddTo(gameObject);
    }

    void OnModelChanged(KanjiModel kanji)
    {
        if(kanji == null)
        {
            SetText("");
            return;
        }

        var text = GetWordListTextFromKanji(kanji);
        SetText(text);
    }

    string GetWordListTextFromKanji(KanjiModel kanji)
    {
        // Select is deferred, so the words are formatted one by one while string.Join reads them.
        var values = _wordsSaveData.GetWordsUsingKanji(kanji.KanjiEntry.Kanji).Select(
            e => GetTextFromEntry(e, kanji.KanjiEntry.Kanji)
        );
        // With no matching words the join yields an empty string, so the text is cleared.
        return string.Join(", ", values);
    }

    string GetTextFromEntry(DictionaryEntry entry, char kanji)
    {
        // The color replacement is done last and replaces every occurrence of the kanji character,
        // for example both occurrences in a word that contains it twice.
        return entry.ToDisplayString(false, false)
                .ReplaceLinkId(entry.Key)
                .Replace(
                    kanji.ToString(),
                    kanji.ToString().Color(ColorConstants.Instance.FlashCardWordColor)
                );
    }
}
