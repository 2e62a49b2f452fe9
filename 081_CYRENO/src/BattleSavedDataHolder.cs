/*
 * Keeps each battle's best score in a dictionary keyed by battle key, which the base class loads
 * from and serializes back to a JSON save. A new best score replaces the entry, notifies
 * subscribers and, by default, triggers a save. Queries derive won state, stars and totals from
 * the same dictionary. The serializable types at the end hold the stored form, an array of key and
 * score pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SaveSystem;
using Tools;
using UniRx;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Save/Battles")]
public class BattleSavedDataHolder : JsonBasedSaveData<SerializableBattleSavedData>
{
    public IObservable<BattleSavedData> OnBattleScoreUpdated => _onBattleScoreUpdated;

    [SerializeField]
    private BattleDataList _gameBattles;

    private readonly Dictionary<string, BattleSavedData> _battleDataDict = new();
    private readonly Subject<BattleSavedData> _onBattleScoreUpdated = new();

    public void SaveBattleScore(string key, int score, bool save = true)
    {
        // Only a strictly higher score replaces an entry: with 1200 stored, 1200 or 900 is
        // ignored, while 1300 is stored and published.
        bool isBestScore = _battleDataDict.ContainsKey(key) && _battleDataDict[key].BestScore >= score;
        if (isBestScore)
        {
            return;
        }
        var updatedBattleData = new BattleSavedData(key, score);
        _battleDataDict[key] = updatedBattleData;
        _onBattleScoreUpdated.OnNext(updatedBattleData);

        if (save)
        {
            Save();
        }
    }

    public void UnlockBattleWithDefaultScore(BattleData battle, bool save = true)
    {
        SaveBattleScore(battle.Key, BattleData.DefaultScore, save);
        // The finished event fires as a win even when the default score did not replace a higher
        // stored one.
        BattleEvents.Instance.BattleFinished(true, battle);
    }

    public bool HasWonBattle(BattleData battleData)
        => HasWonBattle(battleData.Key);

    /// <summary>
    /// Any stored entry counts as won, including one added by an unlock.
    /// </summary>
    public bool HasWonBattle(string battleKey)
        => _battleDataDict.ContainsKey(battleKey);

    public BattleSavedData GetBattleData(string key)
    {
        return _battleDataDict.TryGetValue(key, out var value) ? value : null;
    }

    public int GetBestScore(string key)
    {
        var data = GetBattleData(key);
        return data == null ? 0 : data.BestScore;
    }

    public int GetStars(string key)
    {
        return _battleDataDict.TryGetValue(key, out var data) ? data.Stars : 0;
    }

    public BattleStarsRecap GetBattleStarsRecap()
    {
        int maxStars = 0;
        int totalStars = 0;
        foreach (var battleKeyValue in _battleDataDict)
        {
            // Each battle with an entry allows three stars, so entries with 2 and 3 stars give (5,
            // 6).
            maxStars += 3;
            totalStars += battleKeyValue.Value.Stars;
        }
        return new BattleStarsRecap(totalStars, maxStars);
    }

    public int GetTotalScore()
    {
        return _battleDataDict.Sum(e => e.Value.BestScore);
    }
    public int ReadTotalScore(string saveDirectory)
    {
        SerializableBattleSavedData savedData = ReadData(saveDirectory);

        if (savedData == null || savedData.B.IsNullOrEmpty())
        {
            return 0;
        }
        // Reads the file directly and sums the star count derived from each stored score, not the
        // scores themselves.
        return savedData.B.Sum(b => BattleScoreUtils.GetStarsNumberFromScore(b.S));
    }

    public record BattleStarsRecap(int Stars, int TotalGoldStars);

    public override void Load(SerializableBattleSavedData data)
    {
        // Entries are merged into the dictionary without clearing it, so keys absent from the data
        // keep their current values.
        if (data.B.IsNullOrEmpty())
        {
            return;
        }

        foreach (var battleData in data.B)
        {
            _battleDataDict[battleData.K] = BattleSavedData.FromSerializedData(battleData);
        }
    }

    protected override SerializableBattleSavedData ToSerializableData()
    {
        return new SerializableBattleSavedData
        {
            B = _battleDataDict.Values
                .Select(b => b.ToSerializable())
                .ToArray()
        };
    }

    protected override void ClearContent()
    {
        _battleDataDict.Clear();
    }
}

[Serializable]
public class SerializableBattleSavedData
{
    public SerializableBattleData[] B;
}

[Serializable]
public class SerializableBattleData
{
    public string K;
    public int S;
}
