/*
 * Shows the total mastery points of the saved learning words. It refreshes on enable and after
 * each finished battle.
 */
using TextTools;
using Tools;
using UniRx;
using UnityEngine;

public class MasteryPointsTotalCountView : BasicText
{
    [SerializeField]
    private SRSData _srsData;
    [SerializeField]
    private LearningWordsSaveDataHolder _wordsWithDueDate;

    private void Start()
    {
        // Bound to the GameObject, so refreshes continue while the view is disabled.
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
        SetText(_wordsWithDueDate.GetTotalMasteryPoints().ToString());
    }
}
