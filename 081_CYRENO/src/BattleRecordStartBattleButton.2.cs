/*
 * On click, starts the battle held by the parent record container, using the BattleManager
 * singleton.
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
