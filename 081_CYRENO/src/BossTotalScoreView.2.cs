/*
 * Shows the total score from the saved battle data, refreshed on enable and after every finished
 * battle, won or lost.
 */
using Tools;
using TextTools;
using UniRx;
using UnityEngine;

public class BossTotalScoreView : BasicText
{
    [SerializeField]
    private BattleSavedDataHolder _battleData;

    private void Start()
    {
        // This stays subscribed while the object is disabled and is released only when the
        // GameObject is destroyed.
        BattleEvents.Instance.OnBattleFinished.Subscribe(_ =>
        {
            RefreshView();
        })
        .AddTo(gameObject);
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
