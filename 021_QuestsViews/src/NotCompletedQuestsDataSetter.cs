/*
 * Fills a pooled list with the save data's current quests each time the object is enabled.
 * OnEnable first releases every active pooled item, then orders the quests and takes one pooled
 * item per quest. Each item receives its quest through QuestDataContainer and gets its sibling
 * index set to its place in that order.
 */
using System.Runtime.CompilerServices;
using Tools;
using UITools;
using UnityEngine;

namespace Quests.Views
{
    [RequireComponent(typeof(PrefabBasedPoolHandler))]
    public class NotCompletedQuestsDataSetter : MonoBehaviour
    {
        [SerializeField] private QuestSaveDataHolder _saveData;

        [SerializeField] private GameObject _noQuestContent;

        private PrefabBasedPoolHandler _poolHandler;

        private void Awake()
        {
            _poolHandler = GetComponent<PrefabBasedPoolHandler>();
        }

        void OnEnable()
        {
            HideAll();

            var questsToDisplay = _saveData.GetCurrentQuests();

            questsToDisplay.Reverse(); // Last started first

            // IndexOf gives -1 when the current quest is not in the list, and then the reversed
            // order is kept. Example: quests A, B, C reverse to C, B, A; if B is current, it sits
            // at index 1 and is moved to the front, giving B, C, A.
            var currentQuestIndex = questsToDisplay.IndexOf(_saveData.GetCurrentQuest());

            // First, the current displayed quest
            if(currentQuestIndex >= 0)
                questsToDisplay.Move(currentQuestIndex, 0);

            var numberOfQuestToDisplay = questsToDisplay.Count;

            // With no quests, the empty-state content is shown and no item is taken from the pool.
            if(numberOfQuestToDisplay == 0)
            {
                _noQuestContent.SetActive(true);
                return;
            }
                
            _noQuestContent.SetActive(false);

            for (int i = 0; i < numberOfQuestToDisplay; i++)
            {
                var item = _poolHandler.Get();
                item.GetComponent<QuestDataContainer>().SetValue(questsToDisplay[i], true);
                // Setting the sibling index makes the hierarchy order follow the list order rather
                // than the order the items were taken.
                item.transform.SetSiblingIndex(i);
            }
        }

        private void HideAll()
        {
            _poolHandler.ReleaseActiveElements();
        }
    }
}
