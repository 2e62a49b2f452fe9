/*
 * Ends the spinning state of whatever triggers it. The source's DirectionDataContainer is looked
 * up through its parents, and nothing happens unless that container reports it is spinning. With a
 * destination set, the walker first walks there and stops spinning on arrival; otherwise it is
 * stopped on the spot and stops spinning at once.
 */
using Tools;
using Tools2D.Direction;
using UniRx;
using UnityEngine;
using Vector2 = UnityEngine.Vector2;

namespace Tools2D.Walk
{
    public class SpinnerStopper : MonoBehaviour, ITriggerable
    {
        [SerializeField] private bool _sourceIsTarget = true;

        [SerializeField] private bool _enableColliderAfterSpin = true;

        [SerializeField]
        private Optional<Transform> _destination;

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
            if (directionData.TryGetComponent<Collider2D>(out var collider2D))
            {
                // A true _enableColliderAfterSpin makes the collider solid again; false leaves it
                // as a trigger.
                collider2D.isTrigger = !_enableColliderAfterSpin;
            }
        }

        private void PrepareStopSpin(GameObject target)
        {
            var directionData = target.GetComponentInParent<DirectionDataContainer>();
            if (directionData == null || !directionData.IsSpinning.Value)
            {
                return;
            }

            var walker = directionData.GetComponent<WalkManager>();
            if (_destination.Enabled && walker != null)
            {
                // The speed multiplier is current speed over default speed, so a walker moving at
                // twice its default keeps that pace; the subscription ends with this stopper's
                // GameObject.
                walker.WalkTo(_destination.Value.position, walker.CurrentSpeed / walker.DefaultSpeed)
                    .Subscribe(_ =>
                    {
                        StopSpin(directionData);
                    }).AddTo(gameObject);
            }
            else
            {
                if (walker != null)
                {
                    walker.Stop();
                }
                StopSpin(directionData);
            }
        }

        public bool HasNoEffect()
        {
            return false;
        }
    }
}
