/*
 * Fires the trigger after a result for this battle arrives from BattleEvents.LastBattle that is a
 * loss, unless the saved data already records a win and the check is on.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

public class TriggerAfterBattleFailed : BaseTrigger
{
    [SerializeField]
    private bool _dontCheckIfBattledAlreadyWon = true;
    [SerializeField]
    private float _delaySec;
    [SerializeField]
    private BattleSavedDataHolder _battleSavedData;
    [SerializeField]
    private BattleData _battle;

    protected override void Awake()
    {
        base.Awake();

        if (_dontCheckIfBattledAlreadyWon && _battleSavedData.HasWonBattle(_battle))
        {
            return;
        }

        BattleEvents
            .Instance
            .LastBattle
            .SkipLatestValueOnSubscribe()
            .Where(b => b != null && b.Battle == _battle && !b.HasWon)
            .Take(1)
            .DelayFrame(2)
            .DelayInSec(_delaySec)
            .Subscribe(_ =>
            {
                Trigger();
            })
            .AddTo(gameObject);        
    }
}
