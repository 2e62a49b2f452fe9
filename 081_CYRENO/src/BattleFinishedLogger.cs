/*
 * Sends a Battle analytics event with the key of the last finished battle and whether it was won,
 * each time a battle finishes.
 */
using Analytics;
using UniRx;
using UnityEngine;

public class BattleFinishedLogger: MonoBehaviour
{
    private void Awake()
    {
        BattleEvents.Instance.OnBattleFinished
            .Subscribe(OnBattleFinished).AddTo(gameObject);
    }

    private void OnBattleFinished(bool win)
    {
        BattleFinishedData data = BattleEvents.Instance.LastBattle.Value;
        AnalyticsManager.CurrentPlatform.LogEvent("Battle", data.Battle.Key, win);
    }
}
