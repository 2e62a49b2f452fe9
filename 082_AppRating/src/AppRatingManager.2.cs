/*
 * Exposes one lazily created manager that forwards app-rating requests to a platform object,
 * initializing that platform first when a rating is requested before setup.
 */
using System;
using UniRx;

namespace AppRating
{
    public sealed class AppRatingManager
    {
        private static AppRatingManager _instance;
        
        private readonly IAppRatingPlatform _platform;

        public static AppRatingManager Instance => _instance ??= new AppRatingManager();

        private AppRatingManager()
        {
            _platform = new DummyAppRatingPlatform();
        }

        public IObservable<bool> Init()
        {
            return _platform.Init();
        }

        public IObservable<bool> RateCurrentApp()
        {
            if (!_platform.HasRatingSystem)
            {
                // When the platform has no rating system, success is reported immediately without
                // contacting it.
                return Observable.Return(true);
            }
            
            if (!_platform.IsInit)
            {
                // Rating starts only after Init produces its result, whatever that bool value is.
                return _platform.Init().ContinueWith(_ => _platform.RateApp());
            }
            else
            {
                return _platform.RateApp();
            }
        }
    }
}
