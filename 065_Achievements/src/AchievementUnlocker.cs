/*
 * Scene trigger that unlocks one configured achievement. A progress achievement is unlocked only
 * once its value reaches the goal; others unlock on every trigger, and the save holder ignores
 * repeats. HasNoEffect is true once it is unlocked.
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


        public bool HasNoEffect() => _achievementSavedData.IsUnlocked(_achievement);


        public void Trigger(GameObject source)
        {
            if (_achievement is IAchievementWithProgress achievementWithProgress && !achievementWithProgress.CanBeUnlocked())
            {
                return;
            }
            
            _achievementSavedData.Unlock(_achievement);
        }
    }
}
