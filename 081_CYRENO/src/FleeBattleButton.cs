/*
 * Makes the enclosing battle container flee the battle when clicked.
 */
using UITools;

public class FleeBattleButton : BasicButton
{
	private BattleDataContainer _testData;

	private void Awake()
	{
		_testData = GetComponentInParent<BattleDataContainer>();
	}

	protected override void ClickAction()
	{
		_testData.FleeBattle();
	}
}
