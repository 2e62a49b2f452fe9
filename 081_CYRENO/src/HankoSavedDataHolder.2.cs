/*
 * Keeps the unlocked hanko as a list of their keys, stored as JSON through the JsonBasedSaveData
 * base. Unlock records a key, announces it through OnHankoUnlocked and then saves. Load refills
 * the list from saved data, and ToSerializableData writes the list back out.
 */
using SaveSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Hanko/Hanko Save Data")]
public class HankoSavedDataHolder : JsonBasedSaveData<SerializableHankoSaveData>
{
    private readonly Subject<HankoData> _onHankoUnlocked = new Subject<HankoData>();
    private readonly List<string> _hanko = new List<string>();

    public IObservable<HankoData> OnHankoUnlocked => _onHankoUnlocked;

    public int Count => _hanko.Count;

    /// <summary>
    /// Does nothing for a hanko that is already unlocked, so the event fires at most once per key.
    /// Pass save as false to make several unlocks before a single save.
    /// </summary>
    public void Unlock(HankoData hanko, bool save = true)
    {
        if (IsUnlocked(hanko))
        {
            return;
        }

        _hanko.Add(hanko.Key);
        _onHankoUnlocked.OnNext(hanko);

        if (save)
        {
            Save();
        }
    }

    public bool IsUnlocked(HankoData hanko)
    {
        // Matches by Key, so two assets that share a key count as the same hanko.
        return _hanko.Contains(hanko.Key);
    }

    public override void Load(SerializableHankoSaveData data)
    {
        // A missing array leaves the list untouched, and loaded keys are appended to whatever is
        // already held.
        if (data.H == null)
        {
            return;
        }

        foreach (var key in data.H)
        {
            _hanko.Add(key);
        }
    }

    protected override SerializableHankoSaveData ToSerializableData()
    {
        return new SerializableHankoSaveData()
        {
            H = _hanko.Distinct().ToArray()
        };
    }

    protected override void ClearContent()
    {
        _hanko.Clear();
    }
}

[Serializable]
public class SerializableHankoSaveData
{
    public string[] H;
}
