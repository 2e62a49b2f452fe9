/*
 * Makes this walker trail a target walker. FollowTarget stores the target's WalkManager and
 * DirectionDataContainer, disables this object's collider and sets IsFollowing. Each step,
 * GetNextDirection aims at a point one offset unit ahead of the target in its facing direction,
 * and Move steps toward that point at the target's speed ratio, either in Update or, when
 * _pixelPerfectFromTarget is off, in FixedUpdate with useRB set. If the target jumps more than
 * TeleportThreshold between steps, the follower snaps onto it. Stop clears the target and
 * re-enables the collider, while PauseFollowing and ResumeFollowing only toggle the flag.
 */
using Tools;
using Tools2D.Direction;
using UniRx;
using UnityEngine;

namespace Tools2D.Walk
{
    [RequireComponent(typeof(WalkManager))]
    public class TargetFollowWalkerAI : MonoBehaviour
    {
        /// <summary>
        /// Target movement per step below this counts as standing still, and a resting follower
        /// closer than this to its aim point stops.
        /// </summary>
        private const float Epsilon = 0.1f;
        /// <summary>
        /// A target jump larger than this between two steps, for example 8 units, makes the
        /// follower teleport instead of walk.
        /// </summary>
        private const float TeleportThreshold = 7f;
        /// <summary>
        /// Marks that no previous target position is known yet; IsTargetMoving then falls back to
        /// the target's IsMoving flag, and Move skips the teleport check.
        /// </summary>
        private static readonly Vector2 NoPosition = new (float.MaxValue, float.MaxValue);


        /// <summary>
        /// Distance ahead of the target, in its facing direction, that the follower aims for.
        /// </summary>
        [SerializeField]
        private float _offsetUnitPosition = 1;
        /// <summary>
        /// True steps in Update with Time.deltaTime and useRB false; false steps in FixedUpdate
        /// with Time.fixedDeltaTime and useRB true.
        /// </summary>
        [SerializeField]
        private bool _pixelPerfectFromTarget = true;
        [Header("Debug"), SerializeField]
        private bool _onStart;
        [SerializeField]
        private GameObject _debugTarget;
        private WalkManager _walkManager;
        private readonly ReactiveProperty<bool> _isFollowing = new ();
        private DirectionDataContainer _directionData;
        private Collider2D _collider;
        private WalkManager _targetWalker;
        private DirectionDataContainer _targetDirection;
        private Vector2 _nextDirection;
        private Vector2 _targetPreviousPosition = NoPosition;
        /// <summary>
        /// Cached on first use, so these work even before Start has run.
        /// </summary>
        private WalkManager WalkManagerLazy => _walkManager ??= GetComponent<WalkManager>();
        private DirectionDataContainer DirectionData => _directionData ??= GetComponent<DirectionDataContainer>();

        private Collider2D ColliderLazy => _collider ??= GetComponent<Collider2D>();
        public IReadOnlyReactiveProperty<bool> IsFollowingProperty => _isFollowing;
        public bool IsFollowing => _isFollowing.Value;

        private void Start()
        {
            if (_onStart && _debugTarget != null)
            {
                FollowTarget(_debugTarget);
            }
        }

        /// <summary>
        /// The target needs a WalkManager and a DirectionDataContainer, because each step reads
        /// both.
        /// </summary>
        public void FollowTarget(GameObject target)
        {
            _targetWalker = target.GetComponent<WalkManager>();
            _targetDirection = target.GetComponent<DirectionDataContainer>();
            var collider = ColliderLazy;
            if (collider != null)
            {
                // The follower's collider stays off for the whole follow and is restored in Stop.
                collider.enabled = false;
            }
            _isFollowing.Value = true;
            _targetPreviousPosition = target.transform.position;
            if (IsTooFar())
            {
                TeleportOnTarget();
            }
        }

        public bool IsFollowingTarget(GameObject target)
        {
            return IsFollowing && _targetWalker != null && _targetWalker.gameObject == target;
        }

        /// <summary>
        /// A target CurrentSpeed of 6 against this walker's DefaultSpeed of 3 gives a multiplier of
        /// 2.
        /// </summary>
        private float GetDeltaSpeed(WalkManager target) => target.CurrentSpeed / WalkManagerLazy.DefaultSpeed;


        private void Update()
        {
            if (!IsFollowing)
            {
                return;
            }
            // The direction is recomputed every frame; in FixedUpdate mode, Move uses the latest
            // value stored here.
            _nextDirection = GetNextDirection();
            if (_pixelPerfectFromTarget)
            {
                Move(Time.deltaTime, false);
            }
        }
        private void FixedUpdate()
        {
            if (!IsFollowing)
            {
                return;
            }
            if (!_pixelPerfectFromTarget)
            {
                Move(Time.fixedDeltaTime, true);
            }
        }

        private void Move(float deltaTime, bool useRB)
        {
            // The teleport check is skipped until a previous target position has been recorded.
            if (_targetPreviousPosition != NoPosition && IsTooFar())
            {
                TeleportOnTarget();
            }
            else
            {
                WalkManagerLazy.StepTo(_nextDirection, deltaTime, GetDeltaSpeed(_targetWalker), useRB);
                // When the follower has arrived, it copies the target's facing so both look the
                // same way.
                if (_nextDirection == Vector2.zero)
                {
                    DirectionData.SetDirection(_targetDirection.CurrentDirection);
                }
            }

            // Recording the target's position after every step makes IsTooFar and IsTargetMoving
            // measure movement over a single step.
            _targetPreviousPosition = _targetWalker.transform.position;
        }

        private bool IsTooFar()
        {
            return GetTargetDeltaPosition() > TeleportThreshold;
        }

        private void TeleportOnTarget()
        {
            gameObject.transform.position = _targetWalker.transform.position;
        }

        /// <summary>
        /// Fully ends the follow: stops walking, forgets the target and re-enables the collider.
        /// </summary>
        public void Stop()
        {
            var walkManager = WalkManagerLazy;
            walkManager.Stop();
            _targetWalker = null;
            _targetDirection = null;
            var collider = ColliderLazy;
            if (collider != null)
            {
                collider.enabled = true;
            }
            _isFollowing.Value = false;
        }

        /// <summary>
        /// Keeps the target so that ResumeFollowing can restart the follow; after Stop,
        /// ResumeFollowing does nothing.
        /// </summary>
        public void PauseFollowing()
        {
            _isFollowing.Value = false;
        }

        public void ResumeFollowing()
        {
            if (_targetWalker != null)
            {
                _isFollowing.Value = true;
            }
        }

        /// <summary>
        /// Returns 0 when there is no target, so IsTooFar is false.
        /// </summary>
        private float GetTargetDeltaPosition()
        {
            if (_targetWalker != null)
            {
                return Vector2.Distance(_targetWalker.transform.position.ToVector2(), _targetPreviousPosition);
            }

            return 0;
        }

        private bool IsTargetMoving()
        {
            if (_targetPreviousPosition == NoPosition)
            {
                return _targetDirection.IsMoving.Value;
            }
            return GetTargetDeltaPosition() > Epsilon;
        }

        /// <summary>
        /// While the target moves, this always returns a unit direction, even when the follower is
        /// very close; when the target is still, it returns zero within Epsilon of the aim point.
        /// </summary>
        private Vector2 GetNextDirection()
        {
            var targetDirection = _targetDirection.CurrentDirection;
            var isTargetMoving = IsTargetMoving();
            var targetPosition = _targetWalker.transform.position.ToVector2();
            var currentPosition = gameObject.transform.position.ToVector2();
            var deltaPosition = (targetPosition - currentPosition) + GetOffset(targetDirection);

            if (isTargetMoving)
            {
                return GetPreferredDirection(deltaPosition);
            }

            return deltaPosition.magnitude < Epsilon ? Vector2.zero : GetPreferredDirection(deltaPosition);
        }

        private Vector2 GetPreferredDirection(Vector2 deltaPosition)
        {
            return deltaPosition.normalized;
        }


        /// <summary>
        /// A target facing Left with an offset of 1 gives (-1,0); any other Direction2D value gives
        /// no offset.
        /// </summary>
        private Vector2 GetOffset(Direction2D direction)
        {
            Vector2 directionWithSign = Vector2.zero;
            switch (direction)
            {
                case Direction2D.Up:
                    directionWithSign = Vector2.up;
                    break;
                case Direction2D.Down:
                    directionWithSign = Vector2.down;
                    break;
                case Direction2D.Right:
                    directionWithSign = Vector2.right;
                    break;
                case Direction2D.Left:
                    directionWithSign = Vector2.left;
                    break;
            }

            return directionWithSign * _offsetUnitPosition;
        }
    }
}
