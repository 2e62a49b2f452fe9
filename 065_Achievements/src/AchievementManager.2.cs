/*
 * Keeps one lazily created manager whose platform is set once by Init; until then, Platform falls
 * back to a dummy.
 */
using UnityEngine;

namespace Achievements
{
    public class AchievementManager
    {
        private static AchievementManager _instance;

        public static AchievementManager Instance => _instance ?? (_instance = new AchievementManager());

        private bool _isInit = false;

        private IAchievementPlatform _platform;

        public static IAchievementPlatform CurrentPlatform => Instance.Platform;

        /// <summary>
        /// Builds a new dummy on each read while no platform is stored.
        /// </summary>
        public IAchievementPlatform Platform => _platform ?? new DummyAchievementPlatform();

        public void Init(IAchievementPlatform platform)
        {
            // Only the first call takes effect, even if it passed null.
            if (_isInit)
                return;
            _platform = platform;
            _isInit = true;
        }
    }
}
