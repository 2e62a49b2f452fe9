/*
 * Shows an objective's hint only while it can help. Each objective from the parent
 * QuestObjectiveDataContainer is checked in ShouldShowHint against the quest from the parent
 * QuestDataContainer. A failed check hides the content, and a passed check shows it and sets the
 * hint text.
 */
using TMPro;
using UniRx;
using UnityEngine;

namespace Quests.Views
{
    public class ObjectiveHintView : MonoBehaviour
    {
        [SerializeField] private GameObject _content;

        [SerializeField] private TMP_Text _text;

        [SerializeField] private QuestSaveDataHolder _saveData;

        private QuestDataContainer _questData;

        private void Awake()
        {
            _questData = GetComponentInParent<QuestDataContainer>();
        }

        private void Start()
        {
            GetComponentInParent<QuestObjectiveDataContainer>().Property.Subscribe(RefreshView).AddTo(gameObject);
        }

        private void RefreshView(QuestObjective objective)
        {
            if(!ShouldShowHint(objective, _questData.Value))
            {
                Show(false);
                return;
            }

            Show(true);
            SetText(objective == null ? "" : objective.ObjectiveHint);
        }

        private void Show(bool show)
        {
            _content.SetActive(show);
        }

        private void SetText(string text)
        {
            _text.text = text;
        }

        /// <summary>
        /// The hint shows only when the objective has a hint, is not yet completed, and has either
        /// no HintRelatedObjective or one that is already completed. Example: an open objective
        /// whose related objective is still open gets no hint, and once the related one is
        /// completed, the hint appears the next time this objective value is pushed.
        /// </summary>
        private bool ShouldShowHint(QuestObjective objective, Quest quest)
        {
            if (objective == null || objective.ObjectiveHint == null)
                return false;

            if (_saveData.IsObjectiveCompleted(objective, quest))
                return false;

            if (objective.HintRelatedObjective != null && !_saveData.IsObjectiveCompleted(objective.HintRelatedObjective, quest))
                return false;
            
            return true;
        }
    }
}
