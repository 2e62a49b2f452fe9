/*
 * Title widget shown only while the parent JapaneseCharacterDataContainer holds a Kanji, whose
 * title text is then that kanji; otherwise the widget is hidden.
 */
using TMPro;
using UITools;
using UniRx;
using UnityEngine;

namespace Japanese.View
{
    public class KanjiStrokeTitleView : WidgetWithContent
    {
        [SerializeField]
        TMP_Text _title = default;

        void Awake()
        {
            GetComponentInParent<JapaneseCharacterDataContainer>().Property.Subscribe(character =>
            {
                if (character != null)
                {
                    var kanji = character as Kanji;

                    if (kanji != null)
                    {
                        Show(true);

                        OnKanjiChanged(kanji);
                        // Returning here skips the hide call below.
                        return;
                    }
                }

                // Reached both when the character is null and when it is not a Kanji.
                Show(false);
            }).AddTo(gameObject);
        }

        void OnKanjiChanged(Kanji kanji)
        {
            // Assigns the Kanji directly to the text, so Kanji must convert to string.
            _title.text = kanji;
        }
    }
}
