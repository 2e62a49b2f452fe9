/*
 * On click, tells the parent battle container, cached in Awake, to flee the battle.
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
