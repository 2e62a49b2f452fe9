/*
 * On click, asks the save data to follow the quest held by the nearest parent QuestDataContainer.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;

using UITools;

namespace Quests.Views
{
    public class FollowQuestButton : BasicButton
    {
        [SerializeField] private QuestSaveDataHolder _saveData;

        protected override void ClickAction()
        {
            _saveData.FollowQuest(GetComponentInParent<QuestDataContainer>().Property.Value);
        }
    }
}
