/*
 * On click, asks the parent battle container to retry the current battle.
 */
using UITools;

public class BattleRetryButton : BasicButton
{
    protected override void ClickAction()
    {
        GetComponentInParent<BattleDataContainer>()
            .RetryCurrrentBattle();
    }
}
