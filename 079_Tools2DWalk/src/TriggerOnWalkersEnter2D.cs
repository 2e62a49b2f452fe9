/*
 * Fires the base trigger when one of the listed colliders enters, optionally stopping its walker.
 * The walker must be moving and/or facing exactly the constrained direction. The
 * DirectionDataContainer is searched in the collider's parents, and a collider without one is
 * ignored. If the checks fail on entry, a single reactive wait fires the first time they pass.
 */
using System;
using System.Linq;
using Tools;
using Tools2D.Direction;
using UniRx;
using UnityEngine;
using Observable = UniRx.Observable;

namespace Tools2D.Walk
{
    internal sealed class TriggerOnWalkersEnter2D : BaseTrigger
    {
        /// <summary>
        /// Incoming colliders are matched against this array with Linq Contains, so only these
        /// exact colliders count.
        /// </summary>
        [SerializeField] private Collider2D[] _walkers;
        /// <summary>
        /// Defaults to true, unlike the tag-based enter trigger.
        /// </summary>
        [SerializeField] private bool _alsoStopWalker = true;
        [SerializeField][Tooltip("Enable if the dialogue is triggered only if the player is in specific direction")]
        private Optional<Direction2D> _directionConstrain;
        [SerializeField] private bool _onlyIfMoving;

        private readonly SerialDisposable _directionDisposable = new SerialDisposable();

        protected override void Awake()
        {
            base.Awake();
            _directionDisposable.AddTo(gameObject);
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (!_walkers.Contains(collision))
            {
                return;
            }

            // The parent search lets a child collider of the walker find the container on the
            // walker's root object.
            DirectionDataContainer directionContainer = collision.gameObject.GetComponentInParent<DirectionDataContainer>();
            if (directionContainer == null)
            {
                // A listed collider with no container never triggers.
                return;
            }

            if (ShouldTrigger(directionContainer.DirectionProperty.Value, directionContainer.IsMoving.Value))
            {
                StopAndTrigger(directionContainer);
                return;
            }

            // Replaces any earlier wait; Take(1) fires once and an exit of a listed walker cancels it.
            _directionDisposable.Disposable = directionContainer.DirectionProperty
                .CombineLatest(directionContainer.IsMoving,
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

            // Strict match: with the constraint enabled, any direction except the configured one
            // fails.
            if (_directionConstrain.Enabled && direction != _directionConstrain.Value)
            {
                return false;
            }

            return true;
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            if (!_walkers.Contains(collision))
            {
                return;
            }

            // Any listed walker leaving cancels the wait, even if a different listed walker
            // started it.
            _directionDisposable.Disposable?.Dispose();
        }

        private void StopAndTrigger(DirectionDataContainer dataContainer)
        {
            if (_alsoStopWalker)
            {
                // WalkManager is read from the container's object, which may be a parent of the
                // collider that entered.
                dataContainer.GetComponent<WalkManager>().Stop();
            }

            Trigger(default);
        }
    }
}
