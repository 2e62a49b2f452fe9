/*
 * Shows the flee button only during the Introduction and Test battle states, following each state
 * change from the parent battle container.
 */
using UniRx;
using UITools;

public class FleeBattleButtonView : WidgetWithContent
{
    private void Start()
    {
        GetComponentInParent<BattleDataContainer>()
            .BattleStateProp
            .Subscribe(OnBattleStateChanged)
            .AddTo(gameObject);
    }

    private void OnBattleStateChanged(BattleState battleState)
    {
        Show(battleState == BattleState.Test || battleState == BattleState.Introduction);
    }
}
