/*
 * Reports no rating system, so the manager emits true without rating; Init and RateApp here also
 * emit true at once.
 */
using System;
using UniRx;

namespace AppRating
{
    internal sealed class DummyAppRatingPlatform : IAppRatingPlatform
    {
        public bool HasRatingSystem => false;

        public bool IsInit => true;

        public IObservable<bool> Init()
        {
            return Observable.Return(true);
        }

        public IObservable<bool> RateApp()
        {
            return Observable.Return(true);
        }
    }
}
