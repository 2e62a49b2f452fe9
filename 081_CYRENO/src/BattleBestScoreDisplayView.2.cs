/*
 * Shows its content on each enable when the current test scored above zero and the battle was
 * either never won before or the score equals its saved best.
 */
using UITools;
using UnityEngine;

public class BattleBestScoreDisplayView : WidgetWithContent
{
    [SerializeField]
    private BattleSavedDataHolder _battleSavedData;

    private BattleDataContainer _battleData;

    private void Awake()
    {
        _battleData = GetComponentInParent<BattleDataContainer>();
    }

    private void OnEnable()
    {
        Show(IsBestScore());
    }

    private bool IsBestScore()
    {
        int currentScore = _battleData.CurrentTest.GetScore();
        if (currentScore <= 0)
        {
            return false;
        }

        string battleKey = _battleData.BattleData.Key;
        if (!_battleSavedData.HasWonBattle(battleKey))
        {
            return true;
        }

        // Example: with a saved best of 80, a score of 80 shows the content and a score of 70
        // hides it.
        return currentScore == _battleSavedData.GetBestScore(battleKey);
    }
}
