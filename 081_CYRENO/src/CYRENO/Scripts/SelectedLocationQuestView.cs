/*
 * Shows completed out of total quests at the selected location. Depending on an inspector flag, it
 * counts only optional quests or only non-optional ones. The view hides itself when there is no
 * location or no matching quests, and it is highlighted once every counted quest is completed.
 */
using System.Collections.Generic;
using System.Linq;
using Quests;
using TextTools;
using UniRx;
using UnityEngine;

namespace CYRENO.Scripts
{
    internal sealed class SelectedLocationQuestView : BasicText
    {
        #region EXPOSED_FIELDS

        /// <summary>
        /// Selects which quests are counted and, in GetText, which sprite is shown.
        /// </summary>
        [SerializeField] private bool _isOptionalQuests;
        [SerializeField] private QuestSaveDataHolder _questSavedData;
        [SerializeField] private LocationDataReactiveDataHolder _selectedLocation;

        #endregion

        #region UNITY_CALLBACKS

        private void Start()
        {
            _selectedLocation
                .Property
                .Subscribe(RefreshView)
                .AddTo(gameObject);
        }

        #endregion

        #region Private methods

        private void RefreshView(LocationData location)
        {
            if (location == null)
            {
                Show(false);
                return;
            }

            // The filter is lazy, so it runs again for each Count call below. Example: with the
            // flag set, 4 quests of which 2 are optional give a total of 2.
            IEnumerable<Quest> quests = location.Quests.Where(q => q.IsOptional == _isOptionalQuests);
            int total = quests.Count();
            Show(total > 0);
            if (total == 0)
            {
                return;
            }
            
            // Counts the matching quests whose key the save data marks as completed.
            int current = quests.Count(b => _questSavedData.IsQuestCompleted(b.Key));
            SetText(GetText(current, total));
        }

        private void Show(bool show)
        {
            gameObject.SetActive(show);
        }
        
        private string GetText(int current, int total)
        {
            // The sprite key follows the same flag as the quest filter.
            string spriteKey = _isOptionalQuests ? "optional_quest" : "main_quest";
            string text = $"{current} / {total} {SpriteUtils.GetSprite(spriteKey)}";
            if (current == total)
            {
                text = text.Color(ColorConstants.Instance.CorrectColor).Bold();
            }

            return text;
        }

        #endregion
    }
}
