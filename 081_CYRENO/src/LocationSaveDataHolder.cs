/*
 * Keeps the set of discovered location keys and reports each new discovery through an observable.
 * The base class persists the set as JSON through the L array of SerializableLocationsSavedData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SaveSystem;
using Tools;
using UniRx;
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "Scriptables/Geography/Location Save Data")]
public class LocationSaveDataHolder : JsonBasedSaveData<SerializableLocationsSavedData>
{
    private readonly Subject<string> _onLocationDiscovered = new Subject<string>();

    private readonly HashSet<string> _locations = new HashSet<string>();

    public IObservable<string> OnLocationDiscovered => _onLocationDiscovered;

    public int Count => _locations.Count;

    public void Unlock(LocationData location, bool save = true) => Unlock(location.Key, save);
    public void Unlock(string key, bool save = true)
    {
        // A key that is already known returns early, so subscribers are notified and Save runs
        // only on a first discovery.
        if (IsLocationFound(key))
            return;
        _locations.Add(key);
        _onLocationDiscovered.OnNext(key);
        if (save)
            Save();
    }

    public bool IsLocationFound(LocationData location) => _locations.Contains(location.Key);
    public bool IsLocationFound(string locationKey) => _locations.Contains(locationKey);
    public bool IsPrefectureFound(PrefectureData prefecture)
    {
        LocationData[] locations = prefecture.Locations;
        // A prefecture counts as found once any one of its locations is found. A null or empty
        // location list gives false.
        return !locations.IsNullOrEmpty() && locations.Any(IsLocationFound);
    }

    public override void Load(SerializableLocationsSavedData data)
    {
        // Loaded keys are added to the current set, and a missing array loads nothing.
        if (data.L != null)
            foreach (string l in data.L)
                _locations.Add(l);
    }

    protected override SerializableLocationsSavedData ToSerializableData() => new SerializableLocationsSavedData() { L = _locations.ToArray() };

    protected override void ClearContent()
    {
        _locations.Clear();
    }
}

[System.Serializable]
public class SerializableLocationsSavedData
{
    public string[] L;
}
