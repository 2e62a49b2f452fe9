/*
 * Reports achievement progress as the number of unlocked kanji in the saved word data. Each read
 * of CurrentValueProperty returns a new property seeded with that count and recomputed at the end
 * of any frame in which words were unlocked.
 */
using Tools.Extensions;
using UniRx;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Achievements/Unlock Kanji")]
public class KanjiUnlockAchievementData : Achievements.AchievementWithProgressData
{
    [SerializeField] private WordsSavedDataHolder _wordSavedData;

    public override IReadOnlyReactiveProperty<int> CurrentValueProperty
    {
        get
        {
            return _wordSavedData.OnWordUnlocked
                .ThrottleFrame(0, FrameCountType.EndOfFrame).Select(_ => GetCurrentValue())
                .ToReactiveProperty(GetCurrentValue());;
        }
    }

    public override int GetCurrentValue()
    {
        return _wordSavedData.GetKanjiUnlockedNumber();
    }
}
