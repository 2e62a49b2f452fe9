/*
 * Turns off spinning on a direction container as a sequence step that completes at once.
 * Performing and skipping share one helper, so the spin stops whether or not the step is skipped.
 */
using ActionSequence;
using System;
using Tools;
using Tools2D.Direction;
using UniRx;
using UnityEngine;

namespace RPG2D
{
    public class StopSpinAction : BaseAction
    {
        [SerializeField]
        private DirectionDataContainer _direction;



        public override IObservable<Unit> PerformAction(BaseAction previousAction)
        {
            StopSpin();
            return Observable.ReturnUnit();
        }

        public override void SkipAction()
        {
            StopSpin();
        }

        private void StopSpin()
        {
            _direction.SetIsSpinning(false);
        }
    }
}
