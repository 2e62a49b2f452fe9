/*
 * Keeps an observable, duplicate-free list of dictionary entries that other components watch
 * through a read-only reactive collection. Add checks the list with the collection's equality test
 * first, so subscribers only see add events for new entries.
 */
using Japanese; using Newtonsoft.Json; using Tools; using UITools.Animation; using System.Collections; using System.Collections.Generic; using System; using System.Linq; using UnityEngine; using UnityEngine.UI; using UnityEngine.EventSystems; using System.Collections.ObjectModel; using UniRx;
using Dialogue;
using UnityEngine;
using UnityEngine.Rendering;
using System.Collections;

public class DictionaryEntryListDataContainer: MonoBehaviour
{
    private readonly ReactiveCollection<DictionaryEntry> _list = new();

    public IReadOnlyReactiveCollection<DictionaryEntry> List => _list;

    [SerializeField]
    private bool _clearOnEnable;

    public void Add(DictionaryEntry entry)
    {
        if (_list.Contains(entry))
        {
            return;
        }
        _list.Add(entry);
    }

    public void Remove(DictionaryEntry entry)
    {
        // Removing an entry that is not present leaves the list unchanged.
        _list.Remove(entry);
    }

    public bool Contains(DictionaryEntry entry)
    {
        return _list.Contains(entry);
    }

    public void Clear()
    {
        _list.Clear();
    }
}
