/*
 * Reports achievement progress as the saved number of focus tests done. Each read of
 * CurrentValueProperty builds a new property that starts at the current count and refreshes once,
 * at the end of any frame in which tests were recorded.
 */
using Tools.Extensions;
using UniRx;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Achievements/Focus Test")]
public class FocusTestPerformedAchievementData : Achievements.AchievementWithProgressData
{
    [SerializeField] private FocusTestSavedDataHolder _savedData;

    public override IReadOnlyReactiveProperty<int> CurrentValueProperty
    {
        get
        {
            return _savedData.OnFocusTestDone
                .ThrottleFrame(0, FrameCountType.EndOfFrame).Select(_ => GetCurrentValue())
                .ToReactiveProperty(GetCurrentValue());
        }
    }

    public override int GetCurrentValue()
    {
        return _savedData.TotalFocusTestCount;
    }
}
