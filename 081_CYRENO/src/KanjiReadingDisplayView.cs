/*
 * Shows a section for one reading type when the dictionary lists any reading of that type for the
 * current kanji, and shows a lock object while the kanji model holds fewer readings of that type
 * than the dictionary does.
 */
using System.Linq;
using UniRx;
using UnityEngine;

/// <summary>
/// 漢字の読みを用見できるかみてビューを管理する。
/// </summary>
sealed class KanjiReadingDisplayView : MonoBehaviour
{
    [SerializeField]
    KanjiReadingDictionary _readingDictionary;

    [SerializeField]
    GameObject _content;

    [SerializeField]
    GameObject _lockContent;

    [SerializeField]
    KanjiReadingType _type;

    void Start()
    {
        GetComponentInParent<KanjiModelReactiveDataContainer>()
            .Property
            .Subscribe(RefreshView)
            .AddTo(gameObject);
    }
    void RefreshView(KanjiModel kanji)
    {
        if(kanji == null)
        {
            Show(false);
            return;
        }

        // Scans every dictionary entry on each change, counting those of this type for this kanji.
        var allReadingCount = _readingDictionary.GetValues().Count(e => e.Type == _type && e.Kanji == kanji.KanjiEntry.Kanji);
        if(allReadingCount == 0)
        {
            Show(false);
            return;
        }
        Show(true);

        var nowReadingCount = kanji.Readings.Count(r => r.Type == _type);
        // For example, 3 dictionary readings of this type against 1 in the model shows the lock; 3
        // against 3 hides it.
        ShowLock(allReadingCount > nowReadingCount);
    }

    /// <summary>
    /// 表示非表式を設定。
    /// </summary>
    /// <param name="show"></param>
    void Show(bool show)
    {
        _content.SetActive(show);
    }

    /// <summary>
    /// ロック用オブジェクトの表示非表示。
    /// </summary>
    /// <param name="show"></param>
    void ShowLock(bool show)
    {
        _lockContent.SetActive(show);
    }
}
