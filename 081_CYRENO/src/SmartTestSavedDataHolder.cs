/*
 * Saved asset that counts completed smart tests, stores the count through its JSON save data, and
 * signals listeners when the count rises.
 */
using System;
using SaveSystem;
using UniRx;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Save/Smart Test")]
public class SmartTestSavedDataHolder : JsonBasedSaveData<SerializableSmartTestSavedData>
{
    private int _smartTestCount;
    public int SmartTestCount => _smartTestCount;
    private readonly Subject<Unit> _onSmartTestDone = new Subject<Unit>();
    public IObservable<Unit> OnSmartTestDone => _onSmartTestDone;

    public void IncrementSmartTest(int delta)
    {
        _smartTestCount += delta;
        // Only a positive delta raises the event, but the count is saved after every call,
        // including a zero or negative delta.
        if (delta > 0) _onSmartTestDone.OnNext(Unit.Default);

        Save();
    }

    public override void Load(SerializableSmartTestSavedData data)
    {
        // Loading sets the count without raising the event.
        _smartTestCount = data.S;
    }

    protected override SerializableSmartTestSavedData ToSerializableData()
    {
        return new SerializableSmartTestSavedData()
        {
            S = _smartTestCount
        };
    }

    protected override void ClearContent()
    {
        _smartTestCount = 0;
    }
}

[Serializable]
public class SerializableSmartTestSavedData
{
    /// <summary>
    /// Holds the count in the saved data and is copied to and from _smartTestCount.
    /// </summary>
    public int S;
}
