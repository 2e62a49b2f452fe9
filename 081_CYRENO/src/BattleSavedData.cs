/// <summary>
/// Best score of one battle, as kept by BattleSavedDataHolder.
/// </summary>
public class BattleSavedData
{
    public string Key { get; }
    public int BestScore { get; }
    /// <summary>
    /// Computed from BestScore on each read through BattleScoreUtils, never stored.
    /// </summary>
    public int Stars => BattleScoreUtils.GetStarsNumberFromScore(BestScore);

    public BattleSavedData(string key, int score)
    {
        Key = key;
        BestScore = score;
    }

    /// <summary>
    /// K carries the key and S the best score; ToSerializable writes the same two fields back.
    /// </summary>
    public static BattleSavedData FromSerializedData(SerializableBattleData data)
        => new BattleSavedData(data.K, data.S);

    public SerializableBattleData ToSerializable()
        => new SerializableBattleData { K = Key, S = BestScore };
}
