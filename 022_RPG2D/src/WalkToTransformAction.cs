/*
 * Walks a WalkManager to a target Transform's position plus an offset, as a sequence step. It can
 * optionally turn off the walker's Collider2D meanwhile.
 */
using ActionSequence;
using System;
using Tools;
using Tools2D.Walk;
using UniRx;
using UnityEngine;

namespace RPG2D
{
    public class WalkToTransformAction : BaseAction
    {
        [SerializeField]
        private Transform _transform;

        [SerializeField]
        private Vector2 _delta = Vector2.zero;

        [SerializeField]
        private float _speedFactor = 1;

        [SerializeField]
        private WalkManager _walkManager;

        [SerializeField]
        private bool _disableWakerCollider;


        /// <summary>
        /// Adds the offset to the target's x and y. For example, a Transform at (2,5) with offset
        /// (1,-1) gives (3,4).
        /// </summary>
        private Vector3 GetFinalPosition()
        {
            return _transform.position.ToVector2() + _delta;
        }

        public override IObservable<Unit> PerformAction(BaseAction previousAction)
        {
            // The collider is found only when the flag is set. It is disabled on subscription and
            // re-enabled on completion, error or disposal.
            var collider = _disableWakerCollider ? _walkManager.GetComponent<Collider2D>() : null;

            // The destination is fixed when PerformAction runs, so later moves of the target
            // Transform are not followed.
            return
                _walkManager.WalkTo(GetFinalPosition(), _speedFactor)
                .DoOnSubscribe(() => {
                    if (collider != null && _disableWakerCollider)
                    {
                        collider.enabled = false;
                    }
                })
                .DoOnTerminate(() => {
                    if (collider != null && _disableWakerCollider)
                    {
                        collider.enabled = true;
                    }
                })
                .DoOnCancel(() => {
                    if (collider != null && _disableWakerCollider)
                    {
                        collider.enabled = true;
                    }
                });
        }

        /// <summary>
        /// Skipping stops the walk and places the walker at a destination recomputed now from the
        /// target's current position.
        /// </summary>
        public override void SkipAction()
        {
            _walkManager.Stop();
            _walkManager.transform.position = GetFinalPosition();
        }
    }
}
