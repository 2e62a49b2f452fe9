/*
 * Shows the indicator only while the serialized battle is not yet won. It re-checks this in Awake
 * and whenever that battle finishes with a win.
 */
using UniRx;
using UnityEngine;

public class BattleVisualIndicatorSpawnerDependingToBattleVictory : BattleVisualIndicatorSpawner
{
	[SerializeField]
	private BattleData _battleData;

	[SerializeField]
	private BattleSavedDataHolder _battleSavedData;

	protected override void Awake()
	{
		base.Awake();
		(from t in BattleEvents.Instance.OnBattleFinished
			where t.Item2 && t.Item1 == _battleData
			select t).Subscribe(delegate
		{
			OnBattleCompleted();
		}).AddTo(base.gameObject);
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
