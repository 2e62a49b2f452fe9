/*
 * Shows its content only while the enclosing battle is in the introduction or test state.
 */
using UITools;
using UniRx;

public class FleeBattleButtonView : WidgetWithContent
{
	private void Start()
	{
		GetComponentInParent<BattleDataContainer>().BattleStateProp.Subscribe(OnBattleStateChanged).AddTo(base.gameObject);
	}

	private void OnBattleStateChanged(BattleState battleState)
	{
		Show(battleState == BattleState.Test || battleState == BattleState.Introduction);
	}
}
