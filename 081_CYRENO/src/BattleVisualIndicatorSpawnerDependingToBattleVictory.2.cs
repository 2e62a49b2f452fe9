/*
 * Shows the indicator only while the serialized battle has not been won. The check runs in Awake,
 * in the base Start, and after each won battle whose last battle is this battle data.
 */
using UnityEngine;
using UniRx;

public class BattleVisualIndicatorSpawnerDependingToBattleVictory : BattleVisualIndicatorSpawner
{
    [SerializeField]
    private BattleData _battleData;

    [SerializeField]
    private BattleSavedDataHolder _battleSavedData;

    protected override void Awake()
    {
        base.Awake();
        
        BattleEvents.Instance.OnBattleFinished
            .Where(hasWon => hasWon &&
                BattleEvents.Instance.LastBattle.Value.Battle == _battleData)
            .Subscribe(_ => OnBattleCompleted())
            .AddTo(gameObject);

        TryToShowIndicator();
    }

    private void OnBattleCompleted()
    {
        TryToShowIndicator();
    }

    protected override bool CanDisplayIndicator()
    {
        return !_battleSavedData.HasWonBattle(_battleData);
    }
}
