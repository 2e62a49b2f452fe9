/*
 * Fires the base trigger when a collider with the chosen tag enters, optionally only if the walker
 * is moving and/or heading in a required direction. An object without a DirectionDataContainer
 * fires at once with no checks. If the checks fail on entry, the component waits on the walker's
 * direction and moving values and fires the first time they pass. That single pending wait is held
 * in a SerialDisposable, so a new entry replaces it and a tagged exit cancels it. Stay events can
 * recheck the conditions but never start a wait.
 */
using System;
using System.Linq;
using Tools;
using Tools.Interfaces;
using Tools2D.Direction;
using UniRx;
using UnityEngine;
using Observable = UniRx.Observable;

namespace Tools2D.Walk
{
    internal sealed class TriggerOnWalkerWithTagEnter2D : BaseTrigger, IMutable
    {
        /// <summary>
        /// Compared with CompareTag on enter, stay and exit, so all three callbacks act on the same
        /// colliders.
        /// </summary>
        [SerializeField][TagSelector] private string _tag;

        [SerializeField] private bool _alsoStopWalker;
        [SerializeField] private bool _onlyIfPlayerIsMoving;
        /// <summary>
        /// When true, the check is repeated on every stay callback while the collider remains
        /// inside.
        /// </summary>
        [SerializeField] private bool _alsoCheckOnStay;

        [Header("Direction constraints")]
        [SerializeField][Tooltip("Enable if the dialogue is triggered only if the object is in specific direction")]
        private Optional<Direction2D> _directionConstrain;

        /// <summary>
        /// Only has an effect when _directionConstrain is enabled; it turns the exact-match rule
        /// into "anything but the opposite".
        /// </summary>
        [SerializeField][Tooltip("If true, will not trigger if the opposite direction of _directionConstrain is the current walker direction.")]
        private bool _onlyBlockOppositeDirection = false;

        /// <summary>
        /// Holds at most one pending wait; assigning a new subscription disposes the previous one.
        /// </summary>
        private readonly SerialDisposable _directionDisposable = new SerialDisposable();
        public bool IsMute => !enabled;

        protected override void Awake()
        {
            base.Awake();
            // Ties the pending wait to the GameObject, so it is disposed when the object is
            // destroyed.
            _directionDisposable.AddTo(gameObject);
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            TriggerCheck(collision, true);
        }

        /// <summary>
        /// listenToWalk is false for stay callbacks, so repeated stays never subscribe again on
        /// every physics step.
        /// </summary>
        private void TriggerCheck(Collider2D collision, bool listenToWalk)
        {
            if (!collision.CompareTag(_tag))
            {
                return;
            }

            DirectionDataContainer directionContainer = collision.gameObject.GetComponent<DirectionDataContainer>();
            if (directionContainer == null)
            {
                // This calls the base trigger directly, so _alsoStopWalker is not applied when the
                // container is missing.
                base.Trigger(null);
                return;
            }

            // The current values are checked first; the subscription below is only a fallback for
            // a walker that does not yet qualify.
            if (ShouldTrigger(directionContainer.DirectionProperty.Value, directionContainer.IsMoving.Value))
            {
                Trigger(collision);
                return;
            }

            if (!listenToWalk)
            {
                return;
            }

            // Take(1) fires once per entry; the wait ends early when a collider with the tag exits.
            _directionDisposable.Disposable = directionContainer.DirectionProperty
                .CombineLatest(directionContainer.IsMoving,
                    (direction, isMoving) => (direction, isMoving))
                .Where(t => ShouldTrigger(t.direction, t.isMoving))
                .Take(1)
                .Subscribe(_ => Trigger(collision));

        }

        private bool ShouldTrigger(Direction2D direction, bool isMoving)
        {
            // The moving requirement is checked before any direction rule, so a stopped walker
            // fails even when its direction matches.
            if (_onlyIfPlayerIsMoving && !isMoving)
            {
                return false;
            }

            if (_directionConstrain.Enabled)
            {
                if (_onlyBlockOppositeDirection)
                {
                    // If the constraint's opposite is D, every direction except D passes,
                    // including directions at right angles to the constraint.
                    return _directionConstrain.Value.GetOpposite() != direction;
                }
                else
                {
                    return direction == _directionConstrain.Value;
                }
            }

            return true;
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            if (!collision.CompareTag(_tag))
            {
                return;
            }

            // The null-conditional call covers the case where no wait has ever been assigned.
            _directionDisposable.Disposable?.Dispose();
        }

        private void OnTriggerStay2D(Collider2D collision)
        {
            if (_alsoCheckOnStay)
            {
                TriggerCheck(collision, false);
            }
        }

        private void Trigger(Collider2D collision)
        {
            if (_alsoStopWalker)
            {
                // Looks for WalkManager only on the collider's own object; if none is found, the
                // stop is skipped and the trigger still fires.
                collision.GetComponent<WalkManager>()?.Stop();
            }

            base.Trigger(null);
        }

        /// <summary>
        /// Muting disables the component; IsMute reports this as !enabled.
        /// </summary>
        public void Mute() => enabled = false;
        public void Unmute() => enabled = true;
    }
}
