/*
 * Retries the current battle of the enclosing battle container when clicked.
 */
using UITools;

public class BattleRetryButton : BasicButton
{
	protected override void ClickAction()
	{
		GetComponentInParent<BattleDataContainer>().RetryCurrrentBattle();
	}
}
