/*
 * Fires the trigger once every listed battle has at least three stars, either on Start when
 * requested or after any later score update. The subscription has no Take, so each later update
 * fires again while the condition holds.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

sealed class TriggerAfterPerfectBattlesVictory : BaseTrigger
{
    [SerializeField]
    private BattleData[] _battles;
    [SerializeField]
    private BattleSavedDataHolder _savedData;
    [SerializeField]
    private bool _triggerOnStartIfCompleted;

    private void Start()
    {
        if (_triggerOnStartIfCompleted && ShouldTrigger())
        {
            Trigger();
            return;
        }

        _savedData
           .OnBattleScoreUpdated
           .Subscribe(_ =>
           {
               TriggerIfNeeded();
           })
           .AddTo(gameObject);
    }

    private void TriggerIfNeeded()
    {
        if (ShouldTrigger())
        {
            Trigger();
        }
    }

    private bool ShouldTrigger()
    {
        foreach(var battle in _battles)
        {
            // A battle with no saved data makes the comparison false and blocks triggering. An
            // empty _battles array passes the check straight away.
            if (!(_savedData.GetBattleData(battle.Key)?.Stars >= 3))
            {
                return false;
            }
        }

        return true;
    }
}
