/*
 * Lazily created singleton holding the achievement platform chosen at startup. Only the first Init
 * call takes effect.
 */
namespace Achievements
{
    public class AchievementManager
    {
        private static AchievementManager _instance;
        public static AchievementManager Instance => _instance ?? (_instance = new AchievementManager());


        private bool _isInit;
        private IAchievementPlatform _platform;


        public static IAchievementPlatform CurrentPlatform => Instance.Platform;

        /// <summary>
        /// Before Init, a new dummy platform is built on every access rather than stored.
        /// </summary>
        public IAchievementPlatform Platform => _platform ?? new DummyAchievementPlatform();


        public void Init(IAchievementPlatform platform)
        {
            if (_isInit)
            {
                return;
            }

            _platform = platform;

            _isInit = true;
        }
    }
}
