/*
 * Reports achievement progress as the saved smart-test count. Each read of CurrentValueProperty
 * builds a new property that starts at that count and refreshes once, at the end of any frame in
 * which a smart test was done.
 */
using Tools.Extensions;
using UniRx;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Achievements/Smart Test")]
public class SmartTestPerformedAchievementData : Achievements.AchievementWithProgressData
{
    [SerializeField] private SmartTestSavedDataHolder _savedData;

    public override IReadOnlyReactiveProperty<int> CurrentValueProperty
    {
        get
        {
            return _savedData.OnSmartTestDone
                .ThrottleFrame(0, FrameCountType.EndOfFrame).Select(_ => GetCurrentValue())
                .ToReactiveProperty(GetCurrentValue());
        }
    }

    public override int GetCurrentValue()
    {
        return _savedData.SmartTestCount;
    }
}
