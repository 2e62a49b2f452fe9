/*
 * Rating platform contract: init state, a rating request, and rating-system availability.
 */
using System;
using UniRx;
using UnityEngine;

namespace AppRating
{
    internal interface IAppRatingPlatform
    {
        bool IsInit { get; }
        IObservable<bool> Init();
        IObservable<bool> RateApp();
        bool HasRatingSystem { get; }
    }
}
