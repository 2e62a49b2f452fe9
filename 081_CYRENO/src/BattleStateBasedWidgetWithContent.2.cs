/*
 * Shows its content only while the parent battle state is one of _statesVisible, so an empty array
 * keeps it hidden. Awake subscribes first and then hides the content.
 */
using UnityEngine;
using UITools;
using UniRx;
using System.Linq;

public class BattleStateBasedWidgetWithContent : WidgetWithContent
{
    [SerializeField]
    private BattleState[] _statesVisible = default;

    protected virtual void Awake()
    {
        GetComponentInParent<BattleDataContainer>().BattleStateProp
            .Subscribe(OnBattleStateChange)
            .AddTo(gameObject);

        Show(false);
    }

    private void OnBattleStateChange(BattleState battleState)
    {
        bool show = _statesVisible.Contains(battleState);
        Show(show);
    }
}
