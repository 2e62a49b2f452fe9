/*
 * Implements the rating platform for when no rating system exists: it reports itself initialised,
 * and both calls emit true at once.
 */
using System;
using UniRx;
using UnityEngine;

namespace AppRating
{
    internal sealed class DummyAppRatingPlatform : IAppRatingPlatform
    {
        public bool HasRatingSystem => false;
        public bool IsInit => true;

        public IObservable<bool> Init()
        {
            return Observable
                .Return(true);
        }

        /// <summary>
        /// Emits true even though nothing is shown.
        /// </summary>
        public IObservable<bool> RateApp()
        {
            return Observable
                .Return(true);
        }
    }
}
