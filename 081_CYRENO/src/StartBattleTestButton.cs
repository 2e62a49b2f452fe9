/*
 * Starts the test of the enclosing battle container when clicked.
 */
using UITools;

public class StartBattleTestButton : BasicButton
{
	private BattleDataContainer _data;

	private void Awake()
	{
		_data = GetComponentInParent<BattleDataContainer>();
	}

	protected override void ClickAction()
	{
		_data.StartTest();
	}
}
