/*
 * Trigger target that unlocks one configured achievement, refusing a progress achievement whose
 * value has not reached its maximum; HasNoEffect is true once it is unlocked.
 */
using Tools;
using UnityEngine;

namespace Achievements
{
    public class AchievementUnlocker : MonoBehaviour, ITriggerable
    {
        [SerializeField]
        private AchievementData _achievement;
        [SerializeField]
        private AchievementSaveDataHolder _achievementSavedData;

        public bool HasNoEffect()
            => _achievementSavedData.IsUnlocked(_achievement);

        public void Trigger(GameObject source)
        {
            // Plain achievements unlock on any trigger; Unlock ignores repeats.
            if (_achievement is IAchievementWithProgress achWithProgress
                && !achWithProgress.CanBeUnlocked()
            )
                return;

            _achievementSavedData.Unlock(_achievement);
        }
    }
}
