/*
 * Fires the trigger when a win for this battle arrives from BattleEvents.LastBattle, after two
 * frames and the _delaySec delay, at most once. No listener is set up if _dontListenVictory is set
 * or the battle was already won before Awake.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

public class TriggerAfterFirstBattleVictory : BaseTrigger
{
    [SerializeField]
    private float _delaySec;
    [SerializeField]
    private BattleSavedDataHolder _battleSavedData;
    [SerializeField]
    private BattleData _battle;
    [SerializeField]
    private bool _triggerOnStartIfBattleCompleted;
    [SerializeField]
    private bool _dontListenVictory;

    protected override void Awake()
    {
        base.Awake();

        if (_dontListenVictory)
        {
            return;
        }

        if (_battleSavedData.HasWonBattle(_battle))
        {
            return;
        }

        BattleEvents
            .Instance
            .LastBattle
            .SkipLatestValueOnSubscribe()
            .Where(b => b != null && b.Battle == _battle && b.HasWon)
            .DelayFrame(2)
            .DelayInSec(_delaySec)
            .Take(1)
            .Subscribe(_ =>
            {
                Trigger();
            })
            .AddTo(gameObject);        
    }

    /// <summary>
    /// Separately, on Start, it can fire at once for a battle already recorded as won, which covers
    /// the case where Awake skipped listening.
    /// </summary>
    void Start()
    {
        if (_triggerOnStartIfBattleCompleted)
        {
            if (_battleSavedData.HasWonBattle(_battle))
            {
                Trigger();
            }
        }
    }
}
