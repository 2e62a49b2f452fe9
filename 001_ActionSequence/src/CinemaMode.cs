/*
 * Animates the top and bottom cinema bars of an asset-loaded singleton and returns a timer, so
 * callers can wait for the bars to finish. Both timers use only the top bar's durations.
 */
using System;
using ActionSequence;
using Tools;
using UITools.Animation;
using UniRx;
using UnityEngine;

namespace ActionSequence
{
    [AssetPath("Singletons/" + nameof(CinemaMode))]
    public class CinemaMode : SingletonFromAsset<CinemaMode>
    {
        [SerializeField] ScaleAnimator _top;
        [SerializeField] ScaleAnimator _bottom;

        public IObservable<Unit> On()
        {
            _top.Animate();
            _bottom.Animate();

            // Timer emits a single long after the show duration; AsUnitObservable maps it to Unit
            // to match the action API.
            return Observable.Timer(TimeSpan.FromSeconds(_top.ShowDuration))
                .AsUnitObservable();
        }

        public IObservable<Unit> Off()
        {
            _top.ReverseAnimate();
            _bottom.ReverseAnimate();

            return Observable.Timer(TimeSpan.FromSeconds(_top.HideDuration))
                .AsUnitObservable();
        }
    }
}
