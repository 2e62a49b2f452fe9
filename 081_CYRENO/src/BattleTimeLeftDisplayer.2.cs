/*
 * Shows the timer only during the Test state while the game option that removes battle timers is
 * off. The option is read again on each state change.
 */
using UITools;
using UniRx;
using UnityEngine;

public class BattleTimeLeftDisplayer : WidgetWithContent
{
    private void Start()
    {
        GetComponentInParent<BattleDataContainer>().BattleStateProp
            .Subscribe(OnBattleStateChange)
            .AddTo(gameObject);

        Show(false);
    }

    private void OnBattleStateChange(BattleState battleState)
    {
        Show(battleState == BattleState.Test &&
            !GameOptions.Instance.RemoveTimerFromBattles.Value);
    }
}
