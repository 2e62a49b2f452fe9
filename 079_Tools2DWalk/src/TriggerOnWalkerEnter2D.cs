/*
 * Fires its BaseTrigger when one specific walker collider enters, optionally only while the walker
 * is moving and facing a set direction. If the conditions fail on entry, it watches the walker's
 * direction and moving state until they hold, then fires once. It drops the watch when the
 * collider exits, and firing can first stop the walker's WalkManager.
 */
using System;
using Tools;
using Tools2D.Direction;
using UniRx;
using UnityEngine;

namespace Tools2D.Walk
{
    internal sealed class TriggerOnWalkerEnter2D : BaseTrigger
    {
        [SerializeField]
        private Collider2D _walkerCollider;
        [SerializeField, Tooltip("Enable if the dialogue is triggered only if the player is in specific direction")]
        private Optional<Direction2D> _directionConstrain;
        [SerializeField]
        private bool _onlyIfMoving;
        [SerializeField]
        private bool _alsoStopWalker = true;
        private readonly SerialDisposable _directionDisposable = new ();
        
        protected override void Awake()
        {
            base.Awake();
            _directionDisposable.AddTo(gameObject);
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // Only the configured collider counts; other colliders entering are ignored.
            if (collision != _walkerCollider)
            {
                return;
            }

            var directionContainer = collision.gameObject.GetComponentInParent<DirectionDataContainer>();
            if (directionContainer == null)
            {
                return;
            }

            // Fires immediately when the conditions already hold on entry.
            if (ShouldTrigger(directionContainer.DirectionProperty.Value, directionContainer.IsMoving.Value))
            {
                StopAndTrigger(directionContainer);
                return;
            }

            // The reactive properties supply their current values and then each change; Take(1)
            // limits this to a single firing, and assigning the SerialDisposable replaces any
            // earlier watch.
            _directionDisposable.Disposable = directionContainer.DirectionProperty.CombineLatest(directionContainer.IsMoving,
                    (direction, isMoving) => (direction, isMoving))
                .Where(t => ShouldTrigger(t.direction, t.isMoving))
                .Take(1)
                .Subscribe(_ => StopAndTrigger(directionContainer));
        }

        private bool ShouldTrigger(Direction2D direction, bool isMoving)
        {
            if (_onlyIfMoving && !isMoving)
            {
                return false;
            }

            // With the constraint enabled, the walker must face exactly that direction.
            if (_directionConstrain.Enabled && direction != _directionConstrain.Value)
            {
                return false;
            }

            return true;

        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            if (collision != _walkerCollider)
            {
                return;
            }

            _directionDisposable.Disposable?.Dispose();
        }

        private void StopAndTrigger(DirectionDataContainer dataContainer)
        {
            if (_alsoStopWalker)
            {
                dataContainer.GetComponent<WalkManager>().Stop();
            }
            // Trigger is called with a null source.
            Trigger(null);
        }
    }
}
