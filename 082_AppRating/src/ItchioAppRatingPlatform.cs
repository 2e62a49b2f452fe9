/*
 * Claims a ready rating system, but RateApp emits false, so the opener opens the store page when
 * its flag is set.
 */
using System;
using UniRx;

namespace AppRating
{
    internal sealed class ItchioAppRatingPlatform : IAppRatingPlatform
    {
        public bool IsInit => true;
        public bool HasRatingSystem => true;

        public IObservable<bool> Init()
        {
            return Observable.Return(true);
        }

        public IObservable<bool> RateApp()
        {
            return Observable.Return(false);
        }
    }
}
