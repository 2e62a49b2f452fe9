/*
 * Achievement whose progress is the number of unlocked skin elements.
 */
using Achievements;
using UniRx;
using UnityEngine;

namespace Tools2D.Skin
{
    [CreateAssetMenu(menuName = "Scriptables/Achievements/Unlock Skins")]
    public class SkinUnlockAchievementData : AchievementWithProgressData
    {
        [SerializeField]
        private SkinsUnlockedSavedDataHolder _savedData = default;

        /// <summary>
        /// Unlock events are throttled to the end of the frame, so several unlocks in one frame
        /// cause a single recount; the property starts at the current count.
        /// </summary>
        public override IReadOnlyReactiveProperty<int> CurrentValueProperty =>
            _savedData.OnSkinElementUnlocked
                .ThrottleFrame(0, FrameCountType.EndOfFrame)
                .Select(_ => GetCurrentValue())
                .ToReactiveProperty(GetCurrentValue());
        
        public override int GetCurrentValue()
        {
            return _savedData.GetUnlockedSkinsCount();
        }
    }
}
