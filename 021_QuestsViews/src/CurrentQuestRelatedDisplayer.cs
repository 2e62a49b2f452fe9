/*
 * Toggles the content according to the quest in the nearest parent QuestDataContainer and the save
 * data's current quest. CombineLatest emits once both streams have a value and again whenever
 * either changes, and it pairs the two in a tuple for RefreshView.
 */
using UnityEngine;

using UITools;
using UniRx;
using System;
using System.Runtime.CompilerServices;

namespace Quests.Views
{
    /// <summary>
    /// Used to show/hide gameobjects depending if they are related or not to the current quest.
    /// </summary>
    public class CurrentQuestRelatedDisplayer : WidgetWithContent
    {
        [SerializeField] private QuestSaveDataHolder _savedData;

        private void Start()
        {
            _savedData
                .CurrentQuest
                .CombineLatest(GetComponentInParent<QuestDataContainer>().Property, (current, quest) => new ValueTuple<NotCompletedQuestData, Quest>(current, quest))
                .Subscribe(t => RefreshView(t.Item1, t.Item2))
                .AddTo(gameObject);
        }

        private void RefreshView(NotCompletedQuestData notCompletedQuest, Quest quest)
        {
            // If either side is null, the visibility is left as it was.
            if (notCompletedQuest == null || quest == null)
                return;

            // Quests are matched by Key, not by reference.
            Show(notCompletedQuest.Key == quest.Key);
        }
    }
}
