/*
 * When a test ends, saves its score under the current battle's key, then passes the test on to the
 * base saver.
 */
using UnityEngine;

[RequireComponent(typeof(BattleDataContainer))]
public class BattleResultSaver : TestResultSaver
{
    [SerializeField]
    private BattleSavedDataHolder _battleSavedData;

    private BattleDataContainer _battleData;

    protected override void Awake()
    {
        _battleData = GetComponent<BattleDataContainer>();
        base.Awake();
    }

    protected override void OnTestFinished(LanguageTest test)
    {
        // A null test is neither saved nor passed to the base handler.
        if (test == null)
        {
            return;
        }

        var rawScore = ((BattleTest)test).GetScore();
        // Scores of zero or below are not stored.
        if (rawScore > 0)
        {
            SaveBattleData(rawScore);
        }

        base.OnTestFinished(test);
    }

    private void SaveBattleData(int score)
    {
        var battleKey = _battleData.BattleData.Key;
        _battleSavedData.SaveBattleScore(battleKey, score);
    }
}
