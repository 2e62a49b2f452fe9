/*
 * Rating backend contract; the manager checks both properties before calling RateApp.
 */
using System;

namespace AppRating
{
    internal interface IAppRatingPlatform
    {
        bool IsInit { get; }
        IObservable<bool> Init();
        IObservable<bool> RateApp();
        bool HasRatingSystem {get;}
    }
}
