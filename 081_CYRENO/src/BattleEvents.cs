/*
 * Lazily created shared hub that, when a battle ends, records its result in a reactive property
 * and then broadcasts the win flag to subscribers.
 */
using System;
using UniRx;
using UnityEngine;

public class BattleEvents
{
    private static BattleEvents _instance;

    public static BattleEvents Instance => _instance ?? (_instance = new BattleEvents());

    private readonly Subject<bool> _onBattleFinished = new();
    public IObservable<bool> OnBattleFinished => _onBattleFinished;

    private readonly ReactiveProperty<BattleFinishedData> _lastBattle = new();
    public ReactiveProperty<BattleFinishedData> LastBattle => _lastBattle;

    public void BattleFinished(bool won, BattleData battle)
    {
        // Set before notifying, so OnBattleFinished subscribers reading LastBattle see this
        // battle's data.
        _lastBattle.Value = new BattleFinishedData(battle, won);
        _onBattleFinished.OnNext(won);
    }
}
