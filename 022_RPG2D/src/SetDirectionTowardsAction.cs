/*
 * Turns a direction container to face a target object after an optional delay.
 */
using ActionSequence;
using System;
using Tools;
using Tools2D.Direction;
using UniRx;
using UnityEngine;

namespace RPG2D
{
    public class SetDirectionTowardsAction : BaseAction
    {
        [SerializeField]
        private DirectionDataContainer _directionData;

        [SerializeField]
        private GameObject _target;

        [SerializeField]
        private float _delay;



        public override IObservable<Unit> PerformAction(BaseAction previousAction)
        {
            // The direction comes from the vector between the two positions when PerformAction is
            // called, before the delay. Target movement during the delay is therefore not
            // followed.
            Direction2D direction = DirectionExtensions.ToDirection(_target.transform.position - _directionData.transform.position);

            return Observable.ReturnUnit().DelayInSec(_delay).ContinueWith(_ => {
                _directionData.SetDirection(direction);
                return Observable.ReturnUnit();
            });
        }

        /// <summary>
        /// Skipping leaves the current direction unchanged.
        /// </summary>
        public override void SkipAction()
        {
        }
    }
}
