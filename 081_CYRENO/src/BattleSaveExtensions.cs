/*
 * Checks and grants battle unlocks by reading and writing the save file in the given directory
 * directly, without touching any in-memory score table. A battle counts as unlocked when the
 * stored array has an entry with its key.
 */
using System.Linq;
using Tools;


public static class BattleSaveExtensions
{
    public static bool IsBattleUnlocked(this BattleSavedDataHolder battleSavedData, string saveDirectory, BattleData battle)
    {
        SerializableBattleSavedData savedData = battleSavedData.ReadData(saveDirectory);
        if (savedData != null && savedData.B != null && savedData.B.Any(b => b.K == battle.Key))
        {
            return true;
        }
        return false;
    }

    public static void UnlockBattleIfNeeded(this BattleSavedDataHolder battleSavedData, string saveDirectory, BattleData battle)
    {
        SerializableBattleSavedData savedData = battleSavedData.ReadData(saveDirectory);
        // A missing file or an empty list is replaced by a new save that holds only this battle at
        // the default score.
        if (savedData == null || savedData.B.IsNullOrEmpty())
        {
            savedData = new SerializableBattleSavedData
            {
                B = new SerializableBattleData[]
                {
                    new SerializableBattleData
                    {
                        K = battle.Key,
                        S = BattleData.DefaultScore
                    }
                }
            };
        }
        else
        {
            // If an entry already exists, its score is kept and nothing is written.
            if (savedData.B.Any(b => b.K == battle.Key))
            {
                return; //already unlocked
            }
            // The array is rebuilt through a list so the new entry can be appended.
            var allBattlesList = savedData.B.ToList();
            allBattlesList.Add(
                new SerializableBattleData
                {
                    K = battle.Key,
                    S = BattleData.DefaultScore
                }
            );
            savedData.B = allBattlesList.ToArray();
        }
        battleSavedData.WriteData(saveDirectory, savedData);
    }
}
