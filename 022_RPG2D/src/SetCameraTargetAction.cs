/*
 * Moves a camera follower onto a new target with a tweened transition, as a sequence step.
 */
using ActionSequence;
using System;
using Tools2D.CameraTools;
using UniRx;
using UnityEngine;

namespace RPG2D
{
    public class SetCameraTargetAction : BaseAction
    {
        [SerializeField]
        private CameraTargetFollowerWithinConstraintArea _cameraFollower;

        [SerializeField]
        private GameObject _target;

        [SerializeField]
        private float _transitionDurationSec;

        [SerializeField]
        private DG.Tweening.Ease _transitionEase = DG.Tweening.Ease.InOutQuad;

        [SerializeField]
        private bool inParallel;



        public override IObservable<Unit> PerformAction(BaseAction previousAction)
        {
            _cameraFollower.SetTarget(_target, _transitionDurationSec, _transitionEase);
            // The step finishes after the transition time, or right away when inParallel is set.
            // For example, with 1.5 seconds and inParallel false, the next step starts after 1.5
            // seconds. Skipping sets the target without the transition arguments.
            return Observable.Timer(TimeSpan.FromSeconds(inParallel ? 0 : _transitionDurationSec)).AsUnitObservable();
        }

        public override void SkipAction()
        {
            _cameraFollower.SetTarget(_target);
        }
    }
}
