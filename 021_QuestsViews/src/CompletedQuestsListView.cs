/*
 * Shows the saved completed quests in a recycling list and reloads them each time the object is
 * enabled. Awake registers PopulateItems as the list's item callback before OnEnable runs, so rows
 * are filled from the _completedQuests cache that RefreshList reloads and whose size becomes the
 * row count.
 */
using System.Collections.Generic;
using Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Quests.Views
{
    public class CompletedQuestsListView : MonoBehaviour
    {
        [SerializeField] private RecyclingListView _recyclingList;
        [SerializeField] private QuestSaveDataHolder _saveData;
        [SerializeField] private GameObject _noQuestContent;

        private List<Quest> _completedQuests;

        private void Awake()
        {
            _recyclingList.ItemCallback = PopulateItems;
        }

        private void OnEnable()
        {
            RefreshList();
        }

        private void RefreshList()
        {
            _recyclingList.Clear();

            _completedQuests = _saveData.GetCompletedQuests();

            _recyclingList.RowCount = _completedQuests.Count;

            // The empty-state content is visible only when there are zero completed quests.
            _noQuestContent.SetActive(_completedQuests.Count == 0);
        }

        private void PopulateItems(RecyclingListViewItem item, int rowIndex)
        {
            // A null or empty cache gives the row a null quest instead of indexing into the list.
            if (_completedQuests.IsNullOrEmpty())
            {
                item.GetComponent<QuestDataContainer>().SetValue(null);
                return;
            }

            item.GetComponent<QuestDataContainer>().SetValue(_completedQuests[rowIndex]);
        }
    }
}
