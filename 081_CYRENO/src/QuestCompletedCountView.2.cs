/*
 * Shows how many quests are completed, read once each time the component is enabled.
 */
using Quests;
using TextTools;
using UnityEngine;

public class QuestCompletedCountView : BasicText
{
    [SerializeField]
    private QuestSaveDataHolder _questData;

    private void OnEnable()
    {
        SetText(_questData.CompletedQuests.Count.ToString());
    }
}
