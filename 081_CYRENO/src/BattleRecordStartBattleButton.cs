/*
 * On click, starts a battle with the BattleData the parent container holds at that moment.
 */
using Tools;
using UITools;

public class BattleRecordStartBattleButton : BasicButton
{
    private BattleRecordDataContainer _battleData;

    private void Awake()
    {
        _battleData = GetComponentInParent<BattleRecordDataContainer>();
    }

    protected override void ClickAction()
    {
        // The value is read at click time, so a recycled row starts the battle it currently shows.
        StartBattle(_battleData.BattleData.Value);
    }

    private void StartBattle(BattleData battleData)
    {
        Singleton<BattleManager>.Instance.StartBattle(battleData);
    }
}
