/*
 * Keeps the keys of unlocked hanko, announces each new unlock through an observable, and persists
 * the keys through the JSON save base class. Unlock adds a key only when it is not already
 * present, notifies subscribers, then saves unless told not to. Load appends saved keys to the
 * list, and ClearContent empties it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SaveSystem;
using UniRx;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Hanko/Hanko Save Data")]
public class HankoSavedDataHolder : JsonBasedSaveData<SerializableHankoSaveData>
{
    private readonly Subject<HankoData> _onHankoUnlocked = new();

    private readonly List<string> _hanko = new();
    public IObservable<HankoData> OnHankoUnlocked => _onHankoUnlocked;
    public int Count => _hanko.Count;

    public void Unlock(HankoData hanko, bool save = true)
    {
        if (IsUnlocked(hanko))
        {
            return;
        }

        // Subscribers are notified even when save is false, so an unlock can be shown before it is
        // written.
        _hanko.Add(hanko.Key);
        _onHankoUnlocked.OnNext(hanko);
        if (save)
        {
            Save();
        }
    }

    public bool IsUnlocked(HankoData hanko)
    {
        return _hanko.Contains(hanko.Key);
    }

    public override void Load(SerializableHankoSaveData data)
    {
        // A save with no key array leaves the list unchanged.
        if (data.H == null)
            return;

        // Keys are appended without a membership check, so Count reflects whatever the list holds
        // after loading.
        foreach (string hanko in data.H)
        {
            _hanko.Add(hanko);
        }
    }

    protected override SerializableHankoSaveData ToSerializableData()
    {
        return new()
        {
            H = _hanko.Distinct().ToArray()
        };
    }

    protected override void ClearContent()
    {
        _hanko.Clear();
    }
}
