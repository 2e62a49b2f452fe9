/*
 * Turns a click or touch into a walk: on each press that isn't over UI, once enabled and past the
 * start delay, the pointer's world position becomes a queue of waypoints that WalkManager walks
 * one at a time. The route is a single rounded point when three parallel raycasts find no solid
 * obstacle; otherwise it comes from the A* local pathfinder, then from an L-shaped horizontal or
 * vertical detour, and finally from a point just before the hit. Each finished leg starts the next
 * through a SerialDisposable, so a new click or Cancel replaces or drops the walk in progress.
 * LateUpdate cancels a walk that has barely moved, and the end of a walk publishes true and may
 * trigger a nearby teleporter, while Cancel publishes false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using InputSystemTools;
using JetBrains.Annotations;
using PathFinding;
using Tools;
using Tools.Interfaces;
using UniRx;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Serialization;

namespace Tools2D.Walk
{
    /// <summary>
    /// Follow pathfinding to move
    /// </summary>
    [RequireComponent(typeof(WalkManager))]
    public class ClickToMoveController : MonoBehaviour
    {
        private const float TeleporterCheckRadius = 1f;
        private const float BlockedDistanceCheck = 0.1f;
        /// <summary>
        /// Interval for the stuck check in LateUpdate; moving less than BlockedDistanceCheck within
        /// it cancels the walk.
        /// </summary>
        private const float PositionCheckSec = 0.5f;
        private const float SafeDeltaDestination = 0.5f;
        /// <summary>
        /// The obstacle check starts this far along the walking direction, so colliders right at
        /// the agent's feet are not counted.
        /// </summary>
        private const float SafeDeltaOrigin = 0.25f;

        [SerializeField, Tooltip("Leave to 0 if no round of position")]
        private float _round = 0.25f;

        [SerializeField] private string _moveableTag = "moveable";

        [Header("Pathfinding")]
        [SerializeField] private bool _usePathfinding = true;
        [SerializeField] private float _pathfindingCellSize = 0.5f;
        [SerializeField] private float _pathfindingAreaMinSize = 1f;

        [SerializeField] private LayerMask _layersForRaycast;

        [SerializeField] private Vector2 _deltaPosition;

        [SerializeField] private float _initDelay;
        
        public bool IsMoving { get; private set; }
      
        private WalkManager _walkManager;
        private float _lastMovingTimeCheck;
        private Vector2 _lastPositionCheck;
        private bool _isEnabled = true;

        private AStarLocalPathfinder _pathFinder;
        private Collider2D _collider;
        private float _startTime;
       
        /// <summary>
        /// Holds the subscription of the leg being walked; assigning a new one disposes the
        /// previous one.
        /// </summary>
        private readonly SerialDisposable _walkDisposable = new SerialDisposable();
        private readonly Subject<Vector2> _startsToMoveToObservable = new Subject<Vector2>();
        private readonly Subject<bool> _walkCompleted = new Subject<bool>();

        public IObservable<Vector2> StartsToMoveToObservable => _startsToMoveToObservable;
        public IObservable<bool> WalkCompleted => _walkCompleted;

        private void Awake()
        {
            // Start of the _initDelay window during which clicks are ignored.
            _startTime = Time.time; 
            _collider = GetComponent<Collider2D>();
            _walkManager = GetComponent<WalkManager>();
            
            // Ties the walk subscription's disposal to this GameObject's destruction.
            _walkDisposable.AddTo(gameObject);
            // Built once here, so the pathfinding fields are read only at Awake.
            _pathFinder = new AStarLocalPathfinder(_pathfindingCellSize, _pathfindingAreaMinSize, _layersForRaycast, _collider);
        }

        private void Update()
        {
            // The global option switch clears IsMoving and ignores input, but does not itself
            // dispose the current walk.
            if (!WalkOptions.Instance.ClickToMoveEnabled.Value)
            {
                IsMoving = false;
                return;
            }

            if (!_isEnabled)
            {
                return;
            }
            
            if (Time.time - _startTime <= _initDelay)
            {
                return;
            }

            if (!InputUtils.IsTouchDown()) 
                return;
            
            if (InputUtils.IsPointerOverUIGameObject())
            {
                return;
            }
            ProcessWalking();
        }

        private void LateUpdate()
        {
            // Stuck detection: every PositionCheckSec while moving, a move of less than 0.1 units
            // since the last sample cancels the walk; otherwise the sample is refreshed.
            if (IsMoving && Time.time - _lastMovingTimeCheck >= PositionCheckSec)
            {
                if (_lastPositionCheck.DistanceTo(transform.position.ToVector2()) < BlockedDistanceCheck)
                {
                    Cancel();
                    return;
                }
                _lastMovingTimeCheck = Time.time;
                _lastPositionCheck = transform.position;
            }
        }

        private void ProcessWalking()
        {
            // Sets IsMoving and resets the stuck-check sample before the path is built, so the
            // first check measures from the click position.
            StartWalking();

            Vector3 mousePosition = InputUtils.GetMouseUIPosition();
            Vector2 position = Camera.main.ScreenToWorldPoint(mousePosition).ToVector2();

            Queue<Vector2> path = GetPath(position);
            // GetPath always returns at least one point, so Last is the walk's end; it is
            // published without _deltaPosition.
            Vector2 finalTarget = path.Last();
            _startsToMoveToObservable.OnNext(finalTarget);
            
            WalkInPath(path, finalTarget);
        }

        private void StartWalking()
        {
            IsMoving = true;
            _lastMovingTimeCheck = Time.time;
            _lastPositionCheck = transform.position;
        }

        private void WalkInPath(Queue<Vector2> path, Vector2 finalTarget)
        {
            if (path.Count == 0)
            {
                CompleteWalk(finalTarget);
                return;
            }
            Vector2 position = path.Dequeue();
            // Only the last waypoint gets _deltaPosition added; intermediate waypoints are walked
            // to as given.
            if (path.Count == 0)
            {
                position += _deltaPosition;
            }

            // Each leg's completion recursively walks the rest of the same queue; when it is
            // empty, CompleteWalk runs.
            _walkDisposable.Disposable = _walkManager.
                WalkTo(position, WalkOptions.Instance.WalkSpeedMultiplier).
                Subscribe(_ => WalkInPath(path, finalTarget));
        }

        private void CompleteWalk(Vector2 destination)
        {
            _walkCompleted.OnNext(true);
            IsMoving = false;
            // The teleporter search uses where the agent actually stands, not the requested
            // destination.
            ITeleporter teleporter = GetTeleporterAround(gameObject.transform.position);
            if (teleporter != null && teleporter.CanBeTeleported(gameObject))
            {
                teleporter.Teleport(gameObject);
            }
        }

        [CanBeNull]
        private ITeleporter GetTeleporterAround(Vector2 position)
        {
            // Returns the first collider on the raycast layers within a radius of 1 that carries
            // an ITeleporter.
            Collider2D[] colliders = Physics2D.OverlapCircleAll(position, TeleporterCheckRadius, _layersForRaycast);

            foreach (Collider2D col in colliders)
            {
                var teleporter = col.GetComponent<ITeleporter>();
                if (teleporter != null)
                {
                    return teleporter;
                }
            }
            return null;
        }

        /// <summary>
        /// Stop current move
        /// </summary>
        public void Cancel()
        {
            // Dropping the subscription stops the chain of legs before WalkManager is halted.
            _walkDisposable.Disposable?.Dispose();
            _walkManager.Stop();
            _walkCompleted.OnNext(false);
            IsMoving = false;
        }

        /// <summary>
        /// Enable or disable clicktomove
        /// </summary>
        /// <param name="enable"></param>
        public void Enable(bool enable)
        {
            _isEnabled = enable;
            if (IsMoving && !enable)
            {
                Cancel();
            }
        }

        private Vector2 RoundPosition(Vector2 wordPosition)
        {
            if (!_round.IsAlmostZero())
            {
                // Snaps to the nearest multiple of _round; with 0.25, x = 1.37 gives 1.37 / 0.25 =
                // 5.48, rounded to 5, so 1.25.
                wordPosition.x = Mathf.RoundToInt(wordPosition.x / _round) * _round;
                wordPosition.y = Mathf.RoundToInt(wordPosition.y / _round) * _round;
            }
            
            return wordPosition;
        }

        private Queue<Vector2> GetPath(Vector2 destination)
        {
            Vector2 origin = transform.position.ToVector2();
          
            Vector2 deltaDestination = destination - origin;
            Vector2 direction = deltaDestination.normalized;

            // A blocked straight line hands the first hit point to the detour search.
            if (IsThereAnyObstacleForAgent(origin, destination, out RaycastHit2D collisionHit))
            {
                return FindBestPathToTarget(origin, destination, direction, collisionHit.point);
            }

            var result = new Queue<Vector2>();

            result.Enqueue(RoundPosition(destination));
            return result;
        }

        /// <summary>
        /// Check if there is any collision between origin and destination for gameobject, and collider for the gameobject
        /// </summary>
        /// <param name="origin">Origin</param>
        /// <param name="destination">Destination</param>
        /// <param name="collisionHit">If collision detected, containes collision point</param>
        /// <returns>If collision between origin and destination detected</returns>
        private bool IsThereAnyObstacleForAgent(Vector2 origin, Vector2 destination, out RaycastHit2D collisionHit)
        {
            Vector2 direction = (destination - origin).normalized;

            // Moves the start SafeDeltaOrigin (0.25) along the direction before casting.
            origin += direction * SafeDeltaOrigin;

            if (IsThereAnyCollider(origin, destination, out collisionHit))
            {
                return true;
            }

            var deltaOrthogonal = direction.GetOrthogonal();
            // Side rays are offset by a quarter of the collider width on each side; a width of 1
            // puts them 0.25 left and right of the centre ray.
            float xDelta = _collider.bounds.size.x / 4;

            if (IsThereAnyCollider(origin + xDelta * deltaOrthogonal, destination + xDelta * deltaOrthogonal, out collisionHit))
            {
                return true;
            }
            
            if (IsThereAnyCollider(origin - xDelta * deltaOrthogonal, destination - xDelta * deltaOrthogonal, out collisionHit))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check if there is any collision between origin and destination for gameobject
        /// </summary>
        /// <param name="origin">Origin</param>
        /// <param name="destination">Destination</param>
        /// <param name="collisionHit">If collision detected, containes collision point</param>
        /// <returns>If collision detected</returns>
        private bool IsThereAnyCollider(Vector2 origin, Vector2 destination, out RaycastHit2D collisionHit)
        {
            // Rays run along the collider's offset, not the raw transform position.
            Vector2 colliderOrigin = origin + _collider.offset;
            Vector2 colliderDestination = destination + _collider.offset;
            Vector2 direction = (colliderDestination - colliderOrigin).normalized;
            
            
            // RaycastAll lets the loop skip hits it ignores and still find a solid one further on.
            RaycastHit2D[] hits = Physics2D.RaycastAll(colliderOrigin, direction,
                colliderOrigin.DistanceTo(colliderDestination), _layersForRaycast);

            foreach (RaycastHit2D hit in hits)
            {
                if (hit.collider.isTrigger)
                {
                    continue;
                }
              
             
                // Objects tagged with _moveableTag don't block, unless that tag is empty.
                if (hit.collider.tag == _moveableTag && !String.IsNullOrEmpty(_moveableTag))
                {
                    continue;
                }
             
                // The agent's own collider is skipped.
                if (hit.collider.gameObject == gameObject)
                {
                    continue;
                }

                collisionHit = hit;
                return true;
            }

            collisionHit = default;
            return false;
        }

        private Queue<Vector2> FindBestPathToTarget(Vector2 origin, Vector2 destination, Vector2 direction,
            Vector2 hitPoint)
        {
            if (_usePathfinding)
            {
                // A non-empty pathfinder result is used as-is; an empty or null one falls through
                // to the axis-aligned detour.
                Queue<Vector2> path = _pathFinder.GetPath(origin, destination);
                if (!path.IsNullOrEmpty())
                {
                    Debug.Log("Found path with pathfinding");
                    return path;
                }
            }

            var horizontalTarget = new Vector2(destination.x, origin.y);
            var verticalTarget = new Vector2(origin.x, destination.y);

            // These hold true when the leg is blocked, so the branches below take a leg whose
            // value is false.
            var canGoHorizontalTarget = IsThereAnyObstacleForAgent(origin, horizontalTarget, out _);
            var canGoVerticalTarget = IsThereAnyObstacleForAgent(origin, verticalTarget, out _);

            var result = new Queue<Vector2>();

            if (!canGoHorizontalTarget)
            {
                result.Enqueue(horizontalTarget);
                if (IsThereAnyObstacleForAgent(horizontalTarget, destination, out RaycastHit2D collision))
                {
                    // When the second leg is blocked, the walk stops 0.5 units short of the hit,
                    // backed off along that leg's direction.
                    result.Enqueue(collision.point - (destination - horizontalTarget).normalized * 0.5f);
                }
                else
                {
                    result.Enqueue(destination);
                }
            
                return result;
            }

            if (!canGoVerticalTarget)
            {
                result.Enqueue(RoundPosition(verticalTarget));
                if (IsThereAnyObstacleForAgent(verticalTarget, destination, out RaycastHit2D collision))
                {
                    result.Enqueue(collision.point - (destination - verticalTarget).normalized * 0.5f);
                }
                else
                {
                    result.Enqueue(destination);
                }
            
                return result;
            }

            // With no clear axis leg, the agent walks to half a unit before the first obstacle on
            // the direct line, rounded.
            Vector2 safePosition = hitPoint - direction * 0.5f;
            result.Enqueue(RoundPosition(safePosition));
            return result;
        }
    }
}
