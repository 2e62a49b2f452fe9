using System;
using Tools;
using Tools2D.Direction;
using UniRx;
using UnityEngine;

namespace Tools2D.Walk
{
    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(DirectionDataContainer))]
    public class WalkManager : MonoBehaviour
    {
        private const float DeltaPosition = 0.05f; // If the distance between two positions is <= this value, they are considered equal
        /// <summary>
        /// Sentinel for no target; compared exactly, so only construction and Stop set it.
        /// </summary>
        private static readonly Vector2 NoDestination = float.MaxValue * Vector2.one;

        [SerializeField] private float _defaultSpeed = 10f;

        private readonly Subject<Unit> _reachedCurrentDestination = new Subject<Unit>();

        private Vector2 _currentDestination = NoDestination;
        private float _speedFactor = 1f;
        private float _environmentSpeedFactor = 1f; // 1 = No other effects

        private Rigidbody2D _rb;
        private DirectionDataContainer _directionData;
        private bool _paused;

        public float DefaultSpeed => _defaultSpeed;
        /// <summary>
        /// Example: default 10, speed factor 1.5 and environment 0.5 give 7.5 units per second.
        /// </summary>
        public float CurrentSpeed => _speedFactor * _defaultSpeed * _environmentSpeedFactor;
        private IObservable<Unit> ReachedCurrentDestinationObservable => _reachedCurrentDestination;

        private void Awake()
        {
            _rb = GetComponent<Rigidbody2D>();
            _directionData = GetComponent<DirectionDataContainer>();
        }

        /// <summary>
        /// Start moving the character in a certain direction and not stop immediately (but after DeltaT seconds)
        /// </summary>
        /// <param name="direction">Direction</param>
        /// <param name="deltaT">Time value (seconds)</param>
        /// <param name="speedFactor">Speed multiplier (walking speed * speedFactor * environmentSpeedFactor) </param>
        /// <param name="usingRB">Set to true when RigidBodyType is set to Dynamics </param>
        public void StepTo(Vector2 direction, float deltaT, float speedFactor = 1f, bool usingRB = true)
        {
            _speedFactor = speedFactor;
            StepTo(direction, deltaT, usingRB);
        }

        private void StepTo(Vector2 direction, float deltaT, bool usingRB)
        {
            // A zero direction or any zero factor yields zero velocity: nothing moves and the
            // walker reports not moving.
            var velocity = CurrentSpeed * direction;
            if (velocity == Vector2.zero)
            {
                _directionData.SetIsMoving(false);
                return;
            }

            // Only the Rigidbody path uses newPos; the transform path adds the same offset to the
            // transform.
            Vector2 newPos = _rb.position + velocity * deltaT;
            if (usingRB)
            {
                _rb.MovePosition(newPos);
            }
            else
            {
                gameObject.transform.position = gameObject.transform.position + (Vector3)velocity * deltaT;
            }

            _directionData.SetIsMoving(true);
            _directionData.SetDirection(direction);
        }

        /// <summary>
        /// Move the player relative to the current position
        /// </summary>
        public IObservable<Unit> Walk(Vector2 deltaPosition, float speedFactor = 1f)
        {
            return WalkTo(gameObject.transform.position.ToVector2() + deltaPosition, speedFactor);
        }

        /// <summary>
        /// Move the player to a certain destination point (after complete, fire event <see cref="ReachedCurrentDestinationObservable"/>)
        /// </summary>
        /// <param name="destination">Destination point</param>
        /// <param name="speedFactor">Speed multiplier (walking speed * speedFactor * environmentSpeedFactor)</param>
        /// <returns></returns>
        public IObservable<Unit> WalkTo(Vector2 destination, float speedFactor = 1f)
        {
            _currentDestination = destination;
            _speedFactor = speedFactor;

            // Within 0.05 units the caller completes at once; the destination stays set, so the
            // next FixedUpdate still stops and signals.
            if (ReachedDestination())
                return Observable.ReturnUnit(); // Prevent jitter when reaching the destination.

            // The subject is hot; subscribing at end of frame skips signals already emitted this
            // frame, such as the Stop of a walk being replaced.
            return ReachedCurrentDestinationObservable.Take(1)
                .DelayFrameSubscription(0, FrameCountType.EndOfFrame);
        }

        private void FixedUpdate()
        {
            // Sentinel check first: with no target, the pause state does not matter.
            if (_currentDestination == NoDestination) return; // Not set anything to do

            if (_paused) return;

            if (ReachedDestination())
            {
                // Stop runs before the signal so a listener starting a new walk keeps its
                // destination. Stop emits too, and walks started from it subscribe at end of
                // frame, so this second emission does not complete them.
                Stop();
                _reachedCurrentDestination.OnNext(default);
                return;
            }

            Vector2 toDestination = _currentDestination - GetPosition();
            Vector2 direction = toDestination.normalized;

            // The last step is shortened so it lands on the destination instead of past it.
            StepTo(direction, Mathf.Min(Time.fixedDeltaTime, toDestination.magnitude / CurrentSpeed), _speedFactor, true);
        }

        /// <summary>
        /// Move player infinitely in <paramref name="direction"/>
        /// </summary>
        /// <param name="direction">Direction (it will be normalized)</param>
        public void WalkTo(Direction2D direction, float speedFactor = 1f)
        {
            Vector2 position = GetPosition();
            // 9999 units is effectively endless: at 10 units per second it takes about 1000
            // seconds. No completion is returned; the walk ends only through Stop.
            Vector2 deltaPosition = direction.ToVector2() * 9999f;
            _speedFactor = speedFactor;
            _currentDestination = position + deltaPosition;
        }

        private Vector2 GetPosition()
        {
            // Reads the transform, not the Rigidbody; z is dropped.
            return gameObject.transform.position;
        }

        private bool ReachedDestination()
        {
            return Mathf.Abs(Vector2.Distance(GetPosition(), _currentDestination)) <= DeltaPosition;
        }

        /// <summary>
        /// Pause temporarily walking
        /// </summary>
        /// <seealso cref="Resume"/>
        public void Pause()
        {
            if (_paused) return;
            _directionData.SetIsMoving(false);
            _paused = true;
        }

        /// <summary>
        /// Resume temporarily walking
        /// </summary>
        /// <seealso cref="Pause"/>
        public void Resume()
        {
            if (!_paused) return;
            _paused = false;
            // Moving is reported again only if a target is still set.
            if (_currentDestination != NoDestination)
            {
                _directionData.SetIsMoving(true);
            }
        }

        /// <summary>
        /// Stop moving, clear the target and reset all the flags
        /// </summary>
        public void Stop()
        {
            // Stop may be called before Awake has cached the container.
            if (_directionData != null)
            {
                _directionData.SetIsMoving(false);
            }

            _paused = false;
            _currentDestination = NoDestination;

            // Pending walk observables complete on Stop as well as on arrival.
            _reachedCurrentDestination.OnNext(default);

        }

        /// <summary>
        /// Sets an environment speed factor that absolutely must be reset by calling <see cref="ResetEnvironmentSpeedFactor"/>
        /// </summary>
        /// <param name="factor">[0,inf) range multiplier</param>
        public void SetEnvironmentSpeedFactor(float factor) => _environmentSpeedFactor = factor;

        /// <summary>
        /// Resets the environment speed factor to 1
        /// </summary>
        public void ResetEnvironmentSpeedFactor() => _environmentSpeedFactor = 1f; // Reset
    }
}
