/*
 * When triggered, finds the DirectionDataContainer on the source or its parents and, if it is
 * spinning, ends the spin. With a destination set and a WalkManager present, it first walks the
 * object there and stops the spin when the walk completes; otherwise it stops any walk at once and
 * stops the spin immediately. Stopping clears the spinning flag and sets the object's collider to
 * solid or trigger according to _enableColliderAfterSpin.
 */
using System;
using Tools;
using Tools.Interfaces;
using Tools2D.Direction;
using UniRx;
using UnityEngine;

namespace Tools2D.Walk
{
    /// <summary>
    /// Stop spinner
    /// </summary>
    public class SpinnerStopper : MonoBehaviour, ITriggerable
    {
        [SerializeField] private Optional<Transform> _destination;
        [SerializeField] private bool _sourceIsTarget = true;
        [SerializeField] private bool _enableColliderAfterSpin = true;

        public void Trigger(GameObject source)
        {
            if (HasNoEffect())
            {
                return;
            }
            
            PrepareStopSpin(source);
        }

        private void StopSpin(DirectionDataContainer directionData)
        {
            directionData.SetIsSpinning(false);
            if (directionData.TryGetComponent<Collider2D>(out var col))
            {
                // With _enableColliderAfterSpin true, the collider becomes solid (isTrigger
                // false).
                col.isTrigger = !_enableColliderAfterSpin;
            }
        }

        private void PrepareStopSpin(GameObject target)
        {
            DirectionDataContainer directionData = target.GetComponentInParent<DirectionDataContainer>();

            if (directionData == null || !directionData.IsSpinning.Value)
            {
                return;
            }

            WalkManager walkManager = directionData.GetComponent<WalkManager>();
            
            if (_destination.Enabled && walkManager != null)
            {
                // Passes the current speed as a multiplier of the default, so a speed of 3 against
                // a default of 2 keeps walking at 1.5 times the default speed.
                walkManager.WalkTo(_destination.Value.position, walkManager.CurrentSpeed / walkManager.DefaultSpeed)
                    .Subscribe(_ =>
                    {
                        StopSpin(directionData);
                    }).AddTo(gameObject);
            }
            else
            {
                if (walkManager != null)
                {
                    walkManager.Stop();
                }
                StopSpin(directionData);
            }
        }

        public bool HasNoEffect()
        {
            // Always reports false.
            return false;
        }
    }
}
