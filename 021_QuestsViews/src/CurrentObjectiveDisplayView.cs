/*
 * Types out the description of the current quest objective from the save data, and defers the
 * update while the object is inactive. Start subscribes to CurrentObjective through
 * ThrottleFrame(2), so a burst of changes within a couple of frames reaches the view as its last
 * value. If that value arrives while the object is inactive in the hierarchy, only a flag is set.
 * OnEnable then calls Refresh, which reads the latest value instead of the missed one.
 */
using TMPro;
using UnityEngine;

using UniRx;
using System;

using Tools;
using TextTools;

namespace Quests.Views
{
    public class CurrentObjectiveDisplayView : MonoBehaviour, IRefreshable
    {
        [SerializeField] private QuestSaveDataHolder _questSaveData;

        [SerializeField] private TMP_Text _currentObjectiveText;

        [SerializeField] private TextTyper _objectiveTyper;

        /// <summary>
        /// Set when an objective change arrives while inactive, and cleared in OnEnable so the
        /// deferred refresh runs once.
        /// </summary>
        private bool _displayWhenActive;

        private void Start()
        {
            _questSaveData
                .CurrentObjective
                .ThrottleFrame(2)
                .Subscribe(DisplayObjectiveIfPossible)
                .AddTo(gameObject);
        }

        private void DisplayObjectiveIfPossible(QuestObjective questObjective)
        {
            if(!gameObject.activeInHierarchy)
            {
                _displayWhenActive = true;
                return;
            }

            DisplayObjective(questObjective);
        }

        private void OnEnable()
        {
            if(_displayWhenActive)
            {
                _displayWhenActive = false;
                Refresh();
            }
        }

        private void DisplayObjective(QuestObjective questObjective)
        {
            // A null objective clears the text without starting the typer.
            if (questObjective == null)
            {
                _currentObjectiveText.text = "";
                return;
            }

            _currentObjectiveText.text = questObjective.GetDescription();
            _objectiveTyper.TypeCurrentText();
        }

        public void Refresh()
        {
            DisplayObjective(_questSaveData.CurrentObjective.Value);
        }
    }
}
