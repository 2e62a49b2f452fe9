/*
 * Shows the number of completed quests, read only when the view is enabled.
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
