/*
 * Turns a screen tap into a multi-step walk for the WalkManager on this object. Update accepts a
 * tap that is not over UI once the start delay has passed. ProcessWalking converts it to a world
 * point, GetPath returns a queue of waypoints, and WalkInPath walks them one leg at a time,
 * starting each leg when the previous WalkTo emits. The straight line is tested with three
 * parallel raycasts; if it is blocked, the A* pathfinder is tried first, then an L-shaped route,
 * then a stop just short of the obstacle. LateUpdate cancels a walk that barely moves over half a
 * second, and observers receive true on WalkCompleted for an arrival and false for a cancel.
 */
using InputSystemTools;
using PathFinding;
using System;
using System.Collections.Generic;
using System.Linq;
using Tools;
using Tools.Interfaces;
using UniRx;
using UnityEngine;

namespace Tools2D.Walk
{
    /// <summary>
    /// The WalkManager performs every leg, and the Collider2D fetched in Awake supplies the ray
    /// offset, the side-ray spacing and the pathfinder's agent shape.
    /// </summary>
    [RequireComponent(typeof(WalkManager))]
    public class ClickToMoveController : MonoBehaviour
    {
        #region Constants
        /// <summary>
        /// World-unit radius searched around the walker for an ITeleporter once the last waypoint
        /// is reached.
        /// </summary>
        private const float TeleporterCheckRadius = 1f;
        /// <summary>
        /// This distance is compared against the movement over each PositionCheckSec window, so the
        /// walker must cover 0.1 units every 0.5 s or the walk is cancelled.
        /// </summary>
        private const float BlockedDistanceCheck = 0.1f; // if the walker doesn't reach this distance, he's blocked and shuoldn't walk anymore
        private const float PositionCheckSec = 0.5f;
        /// <summary>
        /// How far before an obstacle's hit point a fallback waypoint is placed, measured back
        /// along the travel direction.
        /// </summary>
        private const float SafeDeltaDestination = 0.5f;
        /// <summary>
        /// Forward shift applied to the ray origins in IsThereAnyObstacleForAgent before any ray is
        /// cast.
        /// </summary>
        private const float SafeDeltaOrigin = 0.25f;
        #endregion

        #region Serialized Fields
        /// <summary>
        /// Grid step used by RoundPosition; with 0.25, a click at x 1.37 gives 1.37 / 0.25 = 5.48,
        /// which rounds to 5, so x becomes 1.25.
        /// </summary>
        [SerializeField, Tooltip("Leave to 0 if no round of position")]
        private float _round = 0.25f;
        /// <summary>
        /// Colliders with this tag never count as obstacles in the ray checks; an empty tag turns
        /// this exemption off.
        /// </summary>
        [SerializeField]
        private string _moveableTag = "moveable";
        /// <summary>
        /// Shared by the obstacle raycasts, the pathfinder and the teleporter search.
        /// </summary>
        [SerializeField]
        private LayerMask _layersForRaycast;
        /// <summary>
        /// Added only to the last waypoint of a path, which shifts where the walker finally stops.
        /// </summary>
        [SerializeField]
        private Vector2 _deltaPosition;
        /// <summary>
        /// Seconds after Awake during which taps are ignored.
        /// </summary>
        [SerializeField]
        private float _initDelay;
        /// <summary>
        /// When false, a blocked click skips the A* search and goes straight to the orthogonal
        /// fallback.
        /// </summary>
        [Header("Pathfinding"), SerializeField]
        private bool _usePathfinding = true;
        /// <summary>
        /// Read once in Awake when the pathfinder is built, so changing it later has no effect on
        /// that pathfinder.
        /// </summary>
        [SerializeField]
        private float _pathfindingCellSize = 0.5f;
        [SerializeField]
        private float _pathfindingAreaMinSize = 1f;
        #endregion
        #region Private Fields
        /// <summary>
        /// Toggled through Enable, separately from the global WalkOptions switch.
        /// </summary>
        private bool _isEnabled = true;
        private WalkManager _walkManager;
        /// <summary>
        /// Time and position of the last stuck check; StartWalking resets them and LateUpdate
        /// advances them while progress is made.
        /// </summary>
        private float _lastMovingTimeCheck;
        private Vector2 _lastPositionCheck;
        private AStarLocalPathfinder _pathFinder;
        private Collider2D _collider;
        private float _startTime;
        /// <summary>
        /// Holds the subscription for the current leg; assigning a new one disposes the old, so a
        /// new click replaces a walk in progress, and it is disposed together with the GameObject.
        /// </summary>
        private readonly SerialDisposable _walkDisposable = new SerialDisposable();
        private readonly Subject<Vector2> _startsToMoveToObservable = new Subject<Vector2>();
        private readonly Subject<bool> _walkCompleted = new Subject<bool>();
        #endregion
        #region Properties
        /// <summary>
        /// Set at walk start; cleared on arrival, on Cancel, and each frame while the global
        /// click-to-move option is off.
        /// </summary>
        public bool IsMoving { get; private set; }
        public IObservable<Vector2> StartsToMoveToObservable => _startsToMoveToObservable;
        public IObservable<bool> WalkCompleted => _walkCompleted;
        #endregion

        private void Awake()
        {
            // Start of the _initDelay window that Update checks.
            _startTime = Time.time;
            _collider = GetComponent<Collider2D>();
            _walkManager = GetComponent<WalkManager>();
            _walkDisposable.AddTo(gameObject);
            // Built once with the serialized cell size and area size, the raycast layers and this
            // walker's collider.
            _pathFinder = new AStarLocalPathfinder(_pathfindingCellSize, _pathfindingAreaMinSize, _layersForRaycast, _collider);
        }

        private void Update()
        {
            // With the global option off, only the flag is cleared; the current leg's subscription
            // is left as it is.
            if (!WalkOptions.Instance.ClickToMoveEnabled.Value)
            {
                IsMoving = false;
                return;
            }
            if (!_isEnabled)
            {
                return;
            }
            // The check is inclusive, so a tap at exactly _initDelay seconds is still ignored.
            if (Time.time - _startTime <= _initDelay)
            {
                return;
            }

            if (InputUtils.IsTouchDown())
            {
                // Taps over UI elements are not treated as walk commands.
                if (InputUtils.IsPointerOverUIGameObject())
                {
                    return;
                }
                ProcessWalking();
            }
        }

        private void LateUpdate()
        {
            // Samples once per PositionCheckSec; for example, moving from (0,0) to (0.05,0) within
            // that half-second is under 0.1, so the walk is cancelled.
            if (IsMoving && Time.time - _lastMovingTimeCheck >= PositionCheckSec)
            {
                if (_lastPositionCheck.DistanceTo(transform.position.ToVector2()) < BlockedDistanceCheck)
                {
                    Cancel();
                }
                else
                {
                    _lastMovingTimeCheck = Time.time;
                    // Assigning the Vector3 position to the Vector2 field drops z.
                    _lastPositionCheck = transform.position;
                }
            }
        }

        private void ProcessWalking()
        {
            // Marks the walk as started and resets the stuck check before the path is built, so
            // LateUpdate measures from the position at the moment of the click.
            StartWalking();
            var clickPosition = InputUtils.GetMouseUIPosition(useOffset: false);
            // Converted to world space through the main camera.
            var worldClickedPosition = Camera.main.ScreenToWorldPoint(clickPosition).ToVector2();
            var path = GetPath(worldClickedPosition);
            // The last queued waypoint is reported as the target before any _deltaPosition is
            // added.
            var finalTarget = path.Last();
            _startsToMoveToObservable.OnNext(finalTarget);
            WalkInPath(path, finalTarget);
        }

        private void StartWalking()
        {
            IsMoving = true;
            _lastMovingTimeCheck = Time.time;
            _lastPositionCheck = transform.position;
        }

        /// <summary>
        /// Consumes the queue recursively: each WalkTo emission calls this method again for the
        /// next waypoint, and an empty queue completes the walk with finalTarget.
        /// </summary>
        private void WalkInPath(Queue<Vector2> path, Vector2 finalTarget)
        {
            if (path.Count == 0)
            {
                CompleteWalk(finalTarget);
                return;
            }
            var currentTarget = path.Dequeue();
            // if it's the last of the queue, it's the current destination so we add a delta to center us.
            if (path.Count == 0)
            {
                currentTarget += _deltaPosition;
            }
            // Replacing the serial disposable ends the previous leg's subscription before the new
            // one runs.
            _walkDisposable.Disposable = _walkManager.WalkTo(currentTarget, WalkOptions.Instance.WalkSpeedMultiplier)
                .Subscribe(_ => WalkInPath(path, finalTarget));

        }
        /// <summary>
        /// Signals arrival, then looks for a teleporter within 1 unit of the walker's current
        /// position and teleports the walker if that teleporter allows it.
        /// </summary>
        private void CompleteWalk(Vector2 destination)
        {
            _walkCompleted.OnNext(true);
            IsMoving = false;
            var teleporter = GetTeleporterAround(gameObject.transform.position);
            if (teleporter != null && teleporter.CanBeTeleported(gameObject))
            {
                teleporter.Teleport(gameObject);
            }
        }

        private ITeleporter GetTeleporterAround(Vector2 position)
        {
            // Returns the first ITeleporter in the OverlapCircleAll results; with several nearby,
            // the order of the physics query decides which one.
            foreach (var collider in Physics2D.OverlapCircleAll(position, TeleporterCheckRadius, _layersForRaycast))
            {
                var teleporter =  collider.GetComponent<ITeleporter>();
                if (teleporter != null)
                {
                    return teleporter;
                }
            }
            return null;
        }

        /// <summary>
        /// Disposes the current leg, stops the WalkManager and emits false on WalkCompleted, even
        /// when no walk was running.
        /// </summary>
        public void Cancel()
        {
            _walkDisposable.Disposable?.Dispose();
            _walkManager.Stop();
            _walkCompleted.OnNext(false);
            IsMoving = false;
        }

        /// <summary>
        /// Disabling during a walk cancels it, so WalkCompleted emits false; enabling does not
        /// resume a cancelled walk.
        /// </summary>
        public void Enable(bool enable)
        {
            _isEnabled = enable;
            if (IsMoving && !enable)
            {
                Cancel();
            }
        }

        /// <summary>
        /// Snaps each axis to the nearest multiple of _round; a value that is almost zero returns
        /// the position unchanged.
        /// </summary>
        private Vector2 RoundPosition(Vector2 wordPosition)
        {
            if (!_round.IsAlmostZero())
            {
                wordPosition.x = Mathf.RoundToInt(wordPosition.x / _round) * _round;
                wordPosition.y = Mathf.RoundToInt(wordPosition.y / _round) * _round;
            }
            return wordPosition;
        }

        /// <summary>
        /// A clear straight line yields a single rounded waypoint; a blocked one is handed to
        /// FindBestPathToTarget together with the hit point.
        /// </summary>
        private Queue<Vector2> GetPath(Vector2 destination)
        {
            var origin = transform.position.ToVector2();
            var direction = destination - origin;
            var normalizedDirection = direction.normalized;
            // The line counts as blocked if any of the three parallel rays hits; the hit from
            // whichever ray hit is kept for the last fallback.
            if (IsThereAnyObstacleForAgent(origin, destination, out var collisionHit))
            {
                return FindBestPathToTarget(origin, destination, normalizedDirection, collisionHit.point);
            }

            var queue = new Queue<Vector2>();
            queue.Enqueue(RoundPosition(destination));
            return queue;
        }

        private bool IsThereAnyObstacleForAgent(Vector2 origin, Vector2 destination, out RaycastHit2D collisionHit)
        {
            var direction = (destination - origin).normalized;
            // we advance into the main direction a tiny bit so we can use collision with walls
            origin = origin + direction * SafeDeltaOrigin;

            if (IsThereAnyCollider(origin, destination, out collisionHit))
            {
                return true;
            }
            // do the same but on the 2 other colliders. This will allow us he is able to walk on half grid
            var orthogonal = direction.GetOrthogonal();
            // The side rays sit a quarter of the collider width to either side, so a collider 1
            // unit wide is checked at -0.25, 0 and +0.25 across the path.
            var deltaX = _collider.bounds.size.x / 4;
            if (IsThereAnyCollider(origin + deltaX * orthogonal, destination + deltaX * orthogonal, out collisionHit))
            {
                return true;
            }

            if (IsThereAnyCollider(origin - deltaX * orthogonal, destination - deltaX * orthogonal, out collisionHit))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Casts from origin to destination, both shifted by the collider offset, and reports the
        /// first qualifying hit in the returned array.
        /// </summary>
        private bool IsThereAnyCollider(Vector2 origin, Vector2 destination, out RaycastHit2D collisionHit)
        {
            var originWithOffset = origin + _collider.offset;
            var destinationWithOffset = destination + _collider.offset;
            var direction = (destinationWithOffset - originWithOffset).normalized;
            foreach (var hit in Physics2D.RaycastAll(originWithOffset, direction, originWithOffset.DistanceTo(destinationWithOffset), _layersForRaycast))
            {
                // A hit blocks only if it is solid, is not tagged with a non-empty _moveableTag,
                // and is not on this walker's own GameObject.
                if (!hit.collider.isTrigger
                    && !(hit.collider.tag == _moveableTag && !string.IsNullOrEmpty(_moveableTag))
                    && hit.collider.gameObject != gameObject)
                {
                    collisionHit = hit;
                    return true;
                }
            }
            // When nothing blocks, the out value is a default hit, which callers only read after a
            // true result.
            collisionHit = default;
            return false;
        }

        /// <summary>
        /// Tries the strategies in order: A* (when enabled), then a horizontal-first corner, then a
        /// vertical-first corner, and finally a point just short of the original hit.
        /// </summary>
        private Queue<Vector2> FindBestPathToTarget(Vector2 origin, Vector2 destination, Vector2 direction, Vector2 hitPoint)
        {
            // if we have reach here it's because we don't meet the simple conditions
            if (_usePathfinding)
            {
                // find orthogonal path
                var path = _pathFinder.GetPath(origin, destination);
                // A null or empty path from the pathfinder falls through to the orthogonal
                // fallback.
                if (!path.IsNullOrEmpty())
                {
                    Debug.Log("Found path with pathfinding");
                    return path;
                }
            }
            /// Basic alternative ///
            // try to find destination ortogonally
            var ortogonalTargetX = new Vector2(destination.x, origin.y);
            // For an origin at (0,0) and a destination at (3,2), the corners are (3,0) for the
            // horizontal leg and (0,2) for the vertical leg.
            var ortogonalTargetY = new Vector2(origin.x, destination.y);
            var xObstacle = IsThereAnyObstacleForAgent(origin, ortogonalTargetX, out var hit);
            var yObstacle = IsThereAnyObstacleForAgent(origin, ortogonalTargetY, out hit);
            var queue = new Queue<Vector2>();

            // check if there is a path if we use only ortogonal movement
            if (!xObstacle)
            {
                queue.Enqueue(ortogonalTargetX);
                // if there is an obstacle between the ortogonal target and the destination,
                // we stop just before
                if (IsThereAnyObstacleForAgent(ortogonalTargetX, destination, out var hit2))
                {
                    // Stops SafeDeltaDestination short of the hit, measured back along the
                    // direction from the corner to the destination.
                    queue.Enqueue(hit2.point - (destination - ortogonalTargetX).normalized * SafeDeltaDestination);
                }
                else
                {
                    queue.Enqueue(destination);
                }
                return queue;
            }
            // The vertical-first corner is tried only when the horizontal leg is blocked.
            if (!yObstacle)
            {
                queue.Enqueue(RoundPosition(ortogonalTargetY));
                if (IsThereAnyObstacleForAgent(ortogonalTargetY, destination, out var hit2))
                {
                    queue.Enqueue(hit2.point - (destination - ortogonalTargetY).normalized * SafeDeltaDestination);
                }
                else
                {
                    queue.Enqueue(destination);
                }
                return queue;
            }
            // if no possibilities from ortogonal movements, stop just before the obstacle
            var safeDestination = hitPoint - direction * SafeDeltaDestination;
            queue.Enqueue(RoundPosition(safeDestination));
            return queue;
        }
    }
}
