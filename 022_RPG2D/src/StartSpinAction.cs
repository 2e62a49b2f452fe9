/*
 * Sets a direction container spinning and completes at once, leaving the spin running after the
 * step. Skipping does nothing, so the spin starts only when the step is performed.
 */
using ActionSequence;
using System;
using Tools;
using Tools2D.Direction;
using UniRx;
using UnityEngine;

namespace RPG2D
{
    public class StartSpinAction : BaseAction
    {
        [SerializeField]
        private DirectionDataContainer _direction;



        public override IObservable<Unit> PerformAction(BaseAction previousAction)
        {
            _direction.SetIsSpinning(true);
            return Observable.ReturnUnit();
        }

        public override void SkipAction()
        {
        }
    }
}
