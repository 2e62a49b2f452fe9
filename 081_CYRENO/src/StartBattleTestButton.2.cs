/*
 * On click, tells the parent battle container, cached in Awake, to start the test.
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
