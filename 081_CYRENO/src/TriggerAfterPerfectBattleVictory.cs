/*
 * Fires the trigger when this battle reaches three stars. With _triggerOnStartIfCompleted, a saved
 * three-star result fires at once. Otherwise it fires on the first score update for this battle's
 * key with three stars.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

sealed class TriggerAfterPerfectBattleVictory : BaseTrigger
{
    [SerializeField]
    private BattleData _battle;
    [SerializeField]
    private BattleSavedDataHolder _savedData;
    [SerializeField]
    private bool _triggerOnStartIfCompleted;

    private void Start()
    {
        if (_triggerOnStartIfCompleted)
        {
            // If there is no saved data, the null-conditional gives null, which does not equal 3,
            // so it falls through to listening.
            if (_savedData.GetBattleData(_battle.Key)?.Stars == 3)
            {
                Trigger();
                return;
            }
        }

        _savedData
           .OnBattleScoreUpdated
           .Where(b => b.Key == _battle.Key && b.Stars == 3)
           .Take(1)
           .Subscribe(_ =>
           {
               Trigger();
           })
           .AddTo(gameObject);
    }
}
