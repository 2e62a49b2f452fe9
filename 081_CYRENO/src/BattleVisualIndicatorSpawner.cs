/*
 * At Start, spawns one indicator under this object if the subclass allows it. The indicator is
 * destroyed once the last battle event reports a win of this object's battle. Subclasses call
 * TryToShowIndicator again to respawn, and an existing indicator is never duplicated.
 */
using System;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(BattleStarter))]
public abstract class BattleVisualIndicatorSpawner : MonoBehaviour
{
	[SerializeField]
	private GameObject _indicatorPrefab;

	private GameObject _indicator;

	protected BattleData _battle;

	protected virtual void Awake()
	{
		// The battle is read in Awake, so the BattleStarter must be able to return its data by
		// then.
		_battle = GetComponent<BattleStarter>().GetBattleData();
		(from b in BattleEvents.Instance.LastBattle
			where b != null && b.Battle == _battle && b.HasWon
			select b).Subscribe(delegate
		{
			DestroyIndicator();
		}).AddTo(base.gameObject);
	}

	private void Start()
	{
		TryToShowIndicator();
	}

	protected void TryToShowIndicator()
	{
		if (CanDisplayIndicator())
		{
			SpawnIndicatorIfNeeded();
		}
	}

	protected virtual bool CanDisplayIndicator()
	{
		return true;
	}

	private void SpawnIndicatorIfNeeded()
	{
		if (!(_indicator != null))
		{
			_indicator = UnityEngine.Object.Instantiate(_indicatorPrefab, base.transform);
			_indicator.GetComponent<BattleVisualIndicator>().Init();
		}
	}

	private void DestroyIndicator()
	{
		if (_indicator != null)
		{
			UnityEngine.Object.Destroy(_indicator);
		}
	}
}
