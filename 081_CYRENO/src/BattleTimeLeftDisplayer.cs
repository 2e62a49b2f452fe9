/*
 * Shows its content only during the test state, and only while the game option that removes battle
 * timers is off.
 */
using UITools;
using UniRx;

public class BattleTimeLeftDisplayer : WidgetWithContent
{
	private void Start()
	{
		GetComponentInParent<BattleDataContainer>().BattleStateProp.Subscribe(OnBattleStateChange).AddTo(base.gameObject);
		Show(visible: false);
	}

	private void OnBattleStateChange(BattleState battleState)
	{
		Show(battleState == BattleState.Test && !GameOptions.Instance.RemoveTimerFromBattles.Value);
	}
}
