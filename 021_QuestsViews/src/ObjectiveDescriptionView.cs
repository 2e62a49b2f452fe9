/*
 * Shows the description of the objective held by the nearest parent QuestObjectiveDataContainer,
 * and shows empty text when that objective is null, updating on every change.
 */
using TextTools;

using UniRx;

namespace Quests.Views
{
    public class ObjectiveDescriptionView : BasicText
    {
        private void Start()
        {
            GetComponentInParent<QuestObjectiveDataContainer>().Property.Subscribe(RefreshView).AddTo(gameObject);
        }

        private void RefreshView(QuestObjective objective)
        {
            SetText(objective == null ? "" : objective.GetDescription());
        }
    }
}
