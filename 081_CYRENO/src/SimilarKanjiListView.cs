/*
 * Lists the similar kanji of the current kanji that the save data marks as unlocked, joined by
 * full-width spaces, each as a link keyed by the character itself. The content is hidden when
 * there is no kanji or none of its similar kanji is unlocked.
 */
using System.Linq;
using TextTools;
using TMPro;
using Tools;
using UniRx;
using UnityEngine;

/// <summary>
/// 似ている漢字の一覧ビュー。
/// </summary>
sealed class SimilarKanjiListView : MonoBehaviour
{
    [SerializeField]
    WordsSavedDataHolder _wordsSaveData;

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

        char[] kanjis = kanji.KanjiEntry.SimilarKanjis.Where(_wordsSaveData.IsKanjiUnlocked).ToArray();

        if (kanjis.IsNullOrEmpty())
        {
            Hide();
            return;
        }
        Show();

        _text.text = string.Join("　", kanjis.Select(GetKanjiString));
    }

    string GetKanjiString(char kanji)
    {
        // The link key is the kanji as a one-character string, unlike the radical list, which keys
        // by hex code point.
        return kanji.ToString().Link(string.Format("{0}", kanji));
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
