/*
 * Shows its content only while the enclosing battle's state is listed in _statesVisible, and hides
 * it otherwise.
 */
using System.Linq;
using UITools;
using UniRx;
using UnityEngine;

public class BattleStateBasedWidgetWithContent : WidgetWithContent
{
	[SerializeField]
	private BattleState[] _statesVisible;

	protected virtual void Awake()
	{
		GetComponentInParent<BattleDataContainer>().BattleStateProp.Subscribe(OnBattleStateChange).AddTo(base.gameObject);
		Show(visible: false);
	}

	private void OnBattleStateChange(BattleState battleState)
	{
		// An empty list keeps it hidden in every state.
		bool visible = _statesVisible.Contains(battleState);
		Show(visible);
	}
}
