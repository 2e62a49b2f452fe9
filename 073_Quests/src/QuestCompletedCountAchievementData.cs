using Achievements;
using UniRx;
using UnityEngine;

namespace Quests
{
    [CreateAssetMenu(menuName = "Scriptables/Achievements/Quest Completed Count")]
    public class QuestCompletedCountAchievementData : AchievementWithProgressData
    {
        [SerializeField] private bool _includingOptionals;
        [SerializeField] private bool _includingMainQuests;
        [SerializeField] private QuestSaveDataHolder _savedData;

        public bool IncludingOptionals => _includingOptionals;

        public bool IncludingMainQuests => _includingMainQuests;

        /// <summary>
        /// Each read builds a new subscription. It starts at the current count, then emits when a
        /// quest of an included kind completes, carrying the full recount.
        /// </summary>
        public override IReadOnlyReactiveProperty<int> CurrentValueProperty =>
            _savedData.OnQuestCompleted
                .Where(q => (_includingOptionals && q.IsOptional) || (_includingMainQuests && !q.IsOptional))
                .Select(_ => GetCurrentValue())
                .ToReactiveProperty(GetCurrentValue());

        public override int GetCurrentValue()
        {
            // Note the argument order here: main quests come first, then optionals.
            return _savedData.GetCompletedQuestsCount(_includingMainQuests, _includingOptionals);
        }
    }
}
