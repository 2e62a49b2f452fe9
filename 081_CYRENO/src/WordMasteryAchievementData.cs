/*
 * Reports achievement progress as the count of words whose learning status is Mastered. Each read
 * of CurrentValueProperty builds a new property seeded with that count and recomputed at the end
 * of any frame in which due dates changed.
 */
using Tools.Extensions;
using UniRx;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Achievements/Master Words")]
public sealed class WordMasteryAchievementData : Achievements.AchievementWithProgressData
{
    [SerializeField] private LearningWordsSaveDataHolder _wordSavedData;

    public override IReadOnlyReactiveProperty<int> CurrentValueProperty
    {
        get
        {
            return _wordSavedData.OnDueDateChanged
                .ThrottleFrame(0, FrameCountType.EndOfFrame).Select(_ => GetCurrentValue())
                .ToReactiveProperty(GetCurrentValue());
        }
    }

    public override int GetCurrentValue()
    {
        return _wordSavedData.GetElementsCount(LearningStatus.Mastered, true);
    }
}
