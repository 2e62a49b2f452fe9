/*
 * Shows the current kanji's school grade, either on its own or inserted at "#VALUE" in a localized
 * template when _withPrefix is set. A null kanji blanks the text.
 */
using UniRx;
using UnityEngine;
using TextTools;
using Localization;

public class KanjiSchoolGradeText : BasicText
{
    const string PrefixKey = "Basic/SchoolGrade/WithValue";

    [SerializeField]
    bool _withPrefix;

    void Start()
    {
        GetComponentInParent<KanjiModelReactiveDataContainer>().Property
            .Subscribe(RefreshView)
            .AddTo(gameObject);
    }

    void RefreshView(KanjiModel kanji)
    {
        SetText(GetText(kanji));
    }

    string GetText(KanjiModel kanji)
    {
        if(kanji == null)
        {
            return "";
        }

        var value = kanji.KanjiEntry.SchoolGrade;
        // The grade string is used as stored, so a value such as "J2" is inserted into the
        // template unchanged.
        return _withPrefix ? new LocalizedString(PrefixKey).Replace("#VALUE", value) : value;
    }
}
