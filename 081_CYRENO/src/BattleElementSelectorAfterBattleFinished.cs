/*
 * After each battle finishes, scrolls the sibling battle list to that battle's row and selects the
 * battle's element within the row. The finish event is delayed two frames. The coroutine then
 * waits for end of frame and two more frames, so the list has scrolled and created the row item
 * before it is fetched. Starting a new selection stops any running one, so only one coroutine runs
 * at a time.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(BattleListView))]
internal sealed class BattleElementSelectorAfterBattleFinished : MonoBehaviour
{
	private readonly SerialDisposable _disposable = new SerialDisposable();

	private BattleListView _battleListView;

	private Coroutine _routine;

	private void Awake()
	{
		_battleListView = GetComponent<BattleListView>();
		_disposable.AddTo(base.gameObject);
	}

	private void OnEnable()
	{
		_disposable.Disposable = BattleEvents.Instance.OnBattleFinished.DelayFrame(2).Subscribe(delegate(bool _)
		{
			OnBattleFinished(BattleEvents.Instance.LastBattle.Value.Battle);
		});
	}

	private void OnDisable()
	{
		_disposable.Disposable?.Dispose();
		StopRoutineIfNeeded();
	}

	private void OnBattleFinished(BattleData battle)
	{
		StopRoutineIfNeeded();
		_routine = StartCoroutine(SelectionRoutine(battle));
	}

	private IEnumerator SelectionRoutine(BattleData battle)
	{
		yield return new WaitForEndOfFrame();
		(int, int) dataPosition = _battleListView.GetBattleDataRow(battle);
		int row = dataPosition.Item1;
		int index = dataPosition.Item2;
		// A negative row means the battle is not in the list, so nothing is scrolled or selected.
		if (row < 0)
		{
			yield break;
		}
		_battleListView.RecyclingList.ScrollToRow(row);
		yield return null;
		yield return null;
		Transform rowItem = _battleListView.RecyclingList.GetRowItem(row);
		BattleRecordMultipleElementsDataContainer component = rowItem.GetComponent<BattleRecordMultipleElementsDataContainer>();
		component.Select(index);
	}

	private void StopRoutineIfNeeded()
	{
		if (_routine != null)
		{
			StopCoroutine(_routine);
			_routine = null;
		}
	}
}
