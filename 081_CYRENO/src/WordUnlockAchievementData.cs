/*
 * Reports achievement progress as the saved count of unlocked words. Each read of
 * CurrentValueProperty builds a new property that starts at that count and refreshes once, at the
 * end of any frame in which words were unlocked.
 */
using Tools.Extensions;
using UniRx;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Achievements/Unlock Words")]
public sealed class WordUnlockAchievementData : Achievements.AchievementWithProgressData
{
    [SerializeField] private WordsSavedDataHolder _wordSavedData;

    public override IReadOnlyReactiveProperty<int> CurrentValueProperty
    {
        get
        {
            return _wordSavedData.OnWordUnlocked
                .ThrottleFrame(0, FrameCountType.EndOfFrame).Select(_ => GetCurrentValue())
                .ToReactiveProperty(GetCurrentValue());
        }
    }

    public override int GetCurrentValue()
    {
        return _wordSavedData.WordCount;
    }
}
