/*
 * A lazily created singleton passes initialisation and rating requests on to the one platform its
 * private constructor builds, and emits that platform's success flag.
 */
using System;
using UniRx;

namespace AppRating
{
    public sealed class AppRatingManager
    {
        private static AppRatingManager _instance;
        private readonly IAppRatingPlatform _platform;

        public static AppRatingManager Instance =>
            _instance ?? (_instance = new AppRatingManager());

        private AppRatingManager()
        {
            _platform = new ItchioAppRatingPlatform();
        }

        public IObservable<bool> Init() => _platform.Init();

        public IObservable<bool> RateCurrentApp()
        {
            // Without a rating system, this emits true, so the opener won't fall back to the store
            // page.
            if (!_platform.HasRatingSystem)
            {
                return Observable.Return(true);
            }

            if (!_platform.IsInit)
            {
                // Init runs first; ContinueWith then calls RateApp and ignores the value Init
                // emitted.
                return _platform.Init()
                    .ContinueWith(_ =>
                    {
                        return _platform.RateApp();
                    });
            }

            return _platform.RateApp();
        }
    }
}
