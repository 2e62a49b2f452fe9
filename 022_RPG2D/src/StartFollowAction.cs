/*
 * Makes a walker AI start following a target and completes at once, so following goes on after the
 * step ends. Skipping does nothing, so a skipped step leaves the walker as it was.
 */
using ActionSequence;
using System;
using Tools2D.Walk;
using UniRx;
using UnityEngine;

namespace RPG2D
{
    public class StartFollowAction : BaseAction
    {
        [SerializeField]
        private TargetFollowWalkerAI _follower;

        [SerializeField]
        private GameObject _target;



        public override IObservable<Unit> PerformAction(BaseAction previousAction)
        {
            _follower.FollowTarget(_target);
            return Observable.ReturnUnit();
        }

        public override void SkipAction()
        {
        }
    }
}
