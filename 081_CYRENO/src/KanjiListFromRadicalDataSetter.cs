/*
 * Fills the sibling KanjiListDataContainer with the kanji that use the radical selected in a
 * parent container. The list is re-queried from the saved words data on each radical change and
 * sorted by entry index. The subscription only exists while the component is enabled, so a radical
 * change made while it is disabled is not applied.
 */
using UnityEngine;
using System;
using UniRx;
using Tools;
using System.Linq;

[RequireComponent(typeof(KanjiListDataContainer))]
public class KanjiListFromRadicalDataSetter : MonoBehaviour
{
    [SerializeField]
    bool _onlyUnlockedKanji = true;
    [SerializeField]
    WordsSavedDataHolder _wordSavedData;
    
    /// <summary>
    /// Holds the current radical subscription; assigning a new one in OnEnable disposes the
    /// previous one, and AddTo in Awake disposes it when the object is destroyed.
    /// </summary>
    readonly SerialDisposable _disposable = new SerialDisposable();
    KanjiListDataContainer _data;

    void Awake()
    {
        _disposable.AddTo(gameObject);
        _data = GetComponent<KanjiListDataContainer>();
    }

    void OnEnable()
    {
        _disposable.Disposable = GetComponentInParent<KanjiRadicalModelReactiveDataContainer>().Property.Subscribe(OnRadicalChanged);
    }

    void OnDisable()
    {
        _disposable.Disposable?.Dispose();
    }

    void OnRadicalChanged(KanjiRadicalModel radical)
    {
        // A null radical or a null lookup result becomes an empty array, so the list container
        // always receives an array, possibly empty, ordered by KanjiEntry.Index.
        _data.SetList((GetKanjiList(radical) ?? new KanjiModel[0]).OrderBy(k => k.KanjiEntry.Index).ToArray());
    }

    KanjiModel[] GetKanjiList(KanjiRadicalModel radical)
    {
        // The radical's key string is the lookup key; _onlyUnlockedKanji is passed through to
        // restrict the result to unlocked kanji.
        return radical == null ? null : _wordSavedData.GetKanjiFromRadical(radical.Radical.Radical, _onlyUnlockedKanji);
    }
}
