/*
 * Component that mirrors the save's current quest and objective keys into the active analytics
 * platform as custom keys "Quest" and "Objective". It updates them each time either reactive value
 * changes.
 */
using Analytics;
using UniRx;
using UnityEngine;

namespace Quests
{
    public class QuestObjectiveKeySetter : MonoBehaviour
    {
        [SerializeField] private QuestSaveDataHolder _questSavedData;

        private void Awake()
        {
            // AddTo(gameObject) ties both subscriptions to this GameObject, so they are disposed
            // when it is destroyed.
            _questSavedData.CurrentObjective.Subscribe(OnCurrentObjectiveChanged).AddTo(gameObject);
            _questSavedData.CurrentQuest.Subscribe(OnCurrentQuestChanged).AddTo(gameObject);
        }

        private void OnCurrentObjectiveChanged(QuestObjective objective)
        {
            // A null objective sends an empty string, so the key is overwritten rather than left
            // stale.
            string key = objective == null ? "" : objective.Key;
            AnalyticsManager.CurrentPlatform.SetCustomKey("Objective", key);
        }
        
        private void OnCurrentQuestChanged(NotCompletedQuestData quest)
        {
            string key = quest == null ? "" : quest.Key;
            AnalyticsManager.CurrentPlatform.SetCustomKey("Quest", key);
        }
    }
}
