/*
 * Turns a direction container to a fixed Direction2D after an optional delay, and completes once
 * the direction is set. Skipping sets the direction at once with no delay, so both paths end with
 * the same facing.
 */
using ActionSequence;
using System;
using Tools;
using Tools2D.Direction;
using UniRx;
using UnityEngine;

namespace RPG2D
{
    public class SetDirectionAction : BaseAction
    {
        [SerializeField]
        private DirectionDataContainer _directionData;

        [SerializeField]
        private Direction2D _direction;

        [SerializeField]
        private float _delay;



        public override IObservable<Unit> PerformAction(BaseAction previousAction)
        {
            return Observable.ReturnUnit().DelayInSec(_delay).ContinueWith(_ => {
                _directionData.SetDirection(_direction);
                return Observable.ReturnUnit();
            });
        }

        public override void SkipAction()
        {
            _directionData.SetDirection(_direction);
        }
    }
}
