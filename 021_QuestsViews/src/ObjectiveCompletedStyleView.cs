/*
 * Styles an objective row as done or not done. Awake caches the parent QuestDataContainer. Start
 * subscribes to the non-null objectives of the parent QuestObjectiveDataContainer. Each objective
 * is checked with IsObjectiveCompleted against the quest held at that moment: completed ones get
 * _completedOpacity, strikethrough text and a visible check object, while others get full opacity
 * and normal text.
 */
using TMPro;
using UniRx;
using UnityEngine;

namespace Quests.Views
{
    public class ObjectiveCompletedStyleView : MonoBehaviour
    {
        [SerializeField] private GameObject _checkObject;

        [SerializeField] private CanvasGroup _opacityGroup;

        /// <summary>
        /// Canvas group alpha used for completed objectives; it defaults to 0.75 against 1 for open
        /// ones.
        /// </summary>
        [SerializeField] private float _completedOpacity = .75f;

        [SerializeField] private TMP_Text _descriptionText;

        [SerializeField] private QuestSaveDataHolder _saveData;

        private QuestDataContainer _questData;

        private void Awake()
        {
            _questData = GetComponentInParent<QuestDataContainer>();
        }

        private void Start()
        {
            GetComponentInParent<QuestObjectiveDataContainer>().Property
                .Where(o => o != null)
                .Subscribe(RefreshView)
                .AddTo(gameObject);
        }

        private void RefreshView(QuestObjective objective)
        {
            // The quest is read only when the objective changes, so a change of quest alone does
            // not restyle the row.
            var quest = _questData.Property.Value;
            var isCompleted = _saveData.IsObjectiveCompleted(objective, quest);

            ApplyStyle(isCompleted);
        }

        private void ApplyStyle(bool isCompleted)
        {
            _opacityGroup.alpha = isCompleted ? _completedOpacity : 1f;
            _descriptionText.fontStyle = isCompleted ? FontStyles.Strikethrough : FontStyles.Normal;
            _checkObject.SetActive(isCompleted);
        }
    }
}
