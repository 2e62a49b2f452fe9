/*
 * Stops a following walker AI as a sequence step that completes at once. Skipping calls the same
 * stop, so following ends either way.
 */
using ActionSequence;
using System;
using Tools2D.Walk;
using UniRx;
using UnityEngine;

namespace RPG2D
{
    public class StopFollowAction : BaseAction
    {
        [SerializeField]
        private TargetFollowWalkerAI _follower;



        public override IObservable<Unit> PerformAction(BaseAction previousAction)
        {
            _follower.Stop();
            return Observable.ReturnUnit();
        }

        public override void SkipAction()
        {
            _follower.Stop();
        }
    }
}
