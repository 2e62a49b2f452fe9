/*
 * Lists the radicals of the current kanji on one line as the kanji, a full-width colon, then the
 * radicals separated by full-width spaces, each wrapped as a link; the content is hidden when
 * there is no kanji or it has no radicals.
 */
using System.Linq;
using TextTools;
using TMPro;
using Tools;
using UniRx;
using UnityEngine;

/// <summary>
/// 漢字に含まれる部栽覧ビュー。
/// </summary>
sealed class RadicalsOfKanjiListView : MonoBehaviour
{
    [SerializeField]
    KanjiRadicalDictionary _radicalDictionary;

    [SerializeField]
    GameObject _content;

    [SerializeField]
    TMP_Text _text;

    void Start()
    {
        GetComponentInParent<KanjiModelReactiveDataContainer>()
            .Property
            .Subscribe(OnModelChanged)
            .AddTo(gameObject);
    }

    void OnModelChanged(KanjiModel kanji)
    {
        if (kanji == null)
        {
            Hide();
            return;
        }

        if(kanji.KanjiEntry.Radicals.IsNullOrEmpty())
        {
            Hide();
            return;
        }

        _text.text = GetText(kanji);
        Show();
    }

    string GetText(KanjiModel kanji)
    {
        // Stroke counts come from the radical dictionary; a radical missing from it yields null,
        // which OrderBy places before all numbers, and ties keep their stored order.
        var radicalsOrderedByStrokes = kanji.KanjiEntry.Radicals.OrderBy(r => _radicalDictionary.Get(r)?.Stroke);
        var radicalStringList = radicalsOrderedByStrokes.Select(GetRadicalString);

        var radicalString = string.Join("　", radicalStringList);

        return string.Format("{0}：{1}", kanji.KanjiEntry.Kanji, radicalString);
    }

    string GetRadicalString(string radical)
    {
        var linkKey = GetRadicalLinkKey(radical);

        return radical.Link(linkKey ?? "");
    }

    static string GetRadicalLinkKey(string radical)
    {
        // The link key is the first code point in uppercase hex without padding, e.g. code point
        // 0x4E00 becomes "4E00"; a surrogate pair yields one code point, and an empty radical
        // string throws.
        var utf32 = char.ConvertToUtf32(radical, 0);
        return string.Format("{0:X}", utf32);
    }

    /// <summary>
    /// 表式。
    /// </summary>
    void Show()
    {
        _content.SetActive(true);
    }

    /// <summary>
    /// 非表式。
    /// </summary>
    void Hide()
    {
        _content.SetActive(false);
    }
}
