/*
 * Component that sends an analytics event each time the save holder reports a completed objective,
 * for as long as its GameObject exists.
 */
using System;
using Analytics;
using UniRx;
using UnityEngine;

namespace Quests
{
    public class QuestProgressLogger : MonoBehaviour
    {
        [SerializeField] private QuestSaveDataHolder _questSavedData;

        private void Awake()
        {
            _questSavedData.OnObjectiveCompleted.Subscribe(tuple => LogObjectiveCompleted(tuple.Quest, tuple.Objective)).AddTo(gameObject);
        }

        private void LogObjectiveCompleted(Quest quest, QuestObjective questObjective)
        {
            // The event value is the quest key and objective key joined by an underscore, e.g.
            // "intro_open_door" for quest "intro" and objective "open_door".
            AnalyticsManager.CurrentPlatform.LogEvent("QuestObjective", $"{quest.Key}_{questObjective.Key}");
        }
    }
}
