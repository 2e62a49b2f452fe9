/*
 * Shows the total score from the saved battle data, refreshed on enable and after each finished
 * battle.
 */
using TextTools;
using Tools;
using UniRx;
using UnityEngine;

public class BossTotalScoreView : BasicText
{
    [SerializeField]
    private BattleSavedDataHolder _battleData;

    private void Start()
    {
        // Bound to the GameObject rather than to enable state, so refreshes also happen while the
        // view is disabled.
        BattleEvents.Instance.OnBattleFinished.Subscribe(_ =>
        {
            RefreshView();
        }).AddTo(gameObject);
    }

    private void OnEnable()
    {
        RefreshView();
    }

    private void RefreshView()
    {
        SetText(_battleData.GetTotalScore().ToCultureString());
    }
}
