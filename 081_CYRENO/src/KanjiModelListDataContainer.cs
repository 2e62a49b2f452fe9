/*
 * An observable collection holding at most one model per KanjiEntry. Adding a different instance
 * for an entry that is already stored replaces the stored one. Remove and Contains also compare by
 * KanjiEntry, not by instance.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;

public class KanjiModelListDataContainer : MonoBehaviour
{
    [SerializeField] private bool _clearOnEnable;
    private readonly ReactiveCollection<KanjiModel> _kanjiList = new ReactiveCollection<KanjiModel>();
    
    public IReadOnlyReactiveCollection<KanjiModel> KanjiList => _kanjiList;

    public void Add(KanjiModel kanjiModel)
    {
        // This check uses the collection's own equality, before the KanjiEntry match in SafeAdd.
        if (_kanjiList.Contains(kanjiModel))
        {
            return;
        }
        
        SafeAdd(kanjiModel);
    }
    
    public void Remove(KanjiModel kanjiModel)
    {
        // Any model with the same KanjiEntry removes the stored instance, even if it is a
        // different object.
        var element = _kanjiList.FirstOrDefault(k => k.KanjiEntry == kanjiModel.KanjiEntry);
        if (element == null)
        {
            return;
        }
        
        _kanjiList.Remove(element);
    }

    private void SafeAdd(KanjiModel kanjiModel)
    {
        if (kanjiModel == null)
        {
            return;
        }
        
        var sameKanji = _kanjiList.FirstOrDefault(k => k.KanjiEntry == kanjiModel.KanjiEntry);
        if (ReferenceEquals(sameKanji, kanjiModel))
        {
            return;
        }
        
        // The newcomer replaces the old model and moves to the end. When no match exists,
        // sameKanji is null and nothing is removed, because null is never added.
        _kanjiList.Remove(sameKanji);
        _kanjiList.Add(kanjiModel);
    }

    public bool Contains(KanjiModel kanjiModel)
    {
        return _kanjiList.Any(k => k.KanjiEntry== kanjiModel.KanjiEntry);
    }

    public void Clear()
    {
        _kanjiList.Clear();
    }
}
