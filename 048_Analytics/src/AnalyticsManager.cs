/*
 * Keeps one lazily created manager that stores the first platform passed to Init; any later Init
 * call is ignored, even one with a different platform.
 */
namespace Analytics
{
    public class AnalyticsManager
    {
        private static AnalyticsManager _instance;
        public static AnalyticsManager Instance => _instance ?? (_instance = new AnalyticsManager());

        private IAnalyticPlatform _platform;
        private bool _isInit;

        public void Init(IAnalyticPlatform analyticPlatform)
        {
            if (_isInit)
            {
                return;
            }

            _platform = analyticPlatform;
            _isInit = true;
        }

        /// <summary>
        /// With no platform stored, as before Init or after Init(null), each read builds a new
        /// dummy whose IsInitialized is false, so IsInitAndPlatformRunning is false.
        /// </summary>
        public IAnalyticPlatform Platform => _platform ?? new DummyAnalyticsPlatform();
        public static IAnalyticPlatform CurrentPlatform => Instance.Platform;
        public bool IsInit => _isInit;
        public bool IsInitAndPlatformRunning => _isInit && CurrentPlatform.IsInitialized;
    }
}
