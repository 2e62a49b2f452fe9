/*
 * Walks a WalkManager by a fixed offset at a speed factor, as a sequence step. It can optionally
 * turn off the walker's Collider2D for the duration of the walk.
 */
using ActionSequence;
using System;
using Tools;
using Tools2D.Walk;
using UniRx;
using UnityEngine;

namespace RPG2D
{
    [Serializable]
    public class WalkAction : BaseAction
    {
        [SerializeField]
        private Vector2 _delta;

        [SerializeField]
        private float _speedFactor = 1;

        [SerializeField]
        private WalkManager _walkManager;

        [SerializeField]
        private bool _disableWakerCollider;



        public override IObservable<Unit> PerformAction(BaseAction previousAction)
        {
            // The collider is looked up here, and only when the flag is set. A walker without one
            // just walks with no toggling.
            var collider = _disableWakerCollider ? _walkManager.GetComponent<Collider2D>() : null;

            // The collider is disabled on subscription and re-enabled on completion, error or
            // disposal, so an interrupted walk does not leave it off.
            return
                _walkManager.Walk(_delta, _speedFactor)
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
        /// Skipping stops the walk and adds the whole offset to wherever the walker stands now. For
        /// example, a walker at (0,0) with offset (3,1) lands at (3,1).
        /// </summary>
        public override void SkipAction()
        {
            _walkManager.Stop();
            _walkManager.transform.position = _walkManager.transform.position + new Vector3(_delta.x, _delta.y, 0f);
        }
    }
}
