/*
 * Shows the total mastery points from the learning words save data, refreshed on enable and after
 * every finished battle.
 */
using System;
using UniRx;
using TextTools;
using UnityEngine;

public class MasteryPointsTotalCountView : BasicText
{
    [SerializeField]
    private SRSData _srsData;
    [SerializeField]
    private LearningWordsSaveDataHolder _wordsWithDueDate;

    private void Start()
    {
        // This is subscribed in Start and kept until the GameObject is destroyed, so it also fires
        // while the object is disabled.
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
        SetText(_wordsWithDueDate.GetTotalMasteryPoints().ToString());
    }
}
