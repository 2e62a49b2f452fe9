/*
 * Pushes the player's total battle score to the leaderboard through the sibling LeaderboardUpdater
 * whenever a battle score changes.
 */
using PlayFabHelper;
using Tools.Extensions;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(LeaderboardUpdater))]
public class BattleLeaderboardUpdater: MonoBehaviour
{
    [SerializeField] private BattleSavedDataHolder _battleSavedData;
    private LeaderboardUpdater _updater;

    private void Awake()
    {
        _updater = GetComponent<LeaderboardUpdater>();
    }

    void Start()
    {
        _battleSavedData.OnBattleScoreUpdated
            .ThrottleFrame(0, FrameCountType.EndOfFrame).Subscribe(_ =>OnNewBatteScoreUpdated()).AddTo(gameObject);
    }

    private void OnNewBatteScoreUpdated()
    {
        _updater.SendScoreToLeaderboard(_battleSavedData.GetTotalScore());
    }
}
