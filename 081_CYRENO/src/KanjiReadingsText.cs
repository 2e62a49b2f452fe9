/*
 * Lists the current kanji's readings of one configured type, one per line. The whole object is
 * deactivated when no reading of that type exists.
 */
using System.Linq;
using UniRx;
using UnityEngine;
using TextTools;

public class KanjiReadingsText : BasicText
{
    [SerializeField]
    KanjiReadingType _type;

    void Start()
    {
        GetComponentInParent<KanjiModelReactiveDataContainer>().Property
            .Subscribe(RefreshView)
            .AddTo(gameObject);
    }

    void RefreshView(KanjiModel kanji)
    {
        var text = GetReadingText(kanji);
        // AddTo(gameObject) ends the subscription only when the object is destroyed, so while
        // inactive it still updates and can show the object again when a kanji with readings
        // arrives.
        gameObject.SetActive(!string.IsNullOrEmpty(text));
        SetText(text);
    }

    string GetReadingText(KanjiModel kanji)
    {
        if (kanji == null)
        {
            return "";
        }

        // Readings keep their stored order; with two readings of the selected type the text has
        // two lines.
        var readings = kanji.Readings
            .Where(r => r.Type == _type)
            .Select(r => r.Reading);
        return string.Join("\n", readings);
    }
}
