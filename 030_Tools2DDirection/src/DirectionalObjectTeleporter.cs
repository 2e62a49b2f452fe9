/*
 * Moves a direction container's object to a target transform after an optional delay, and can also
 * set a new facing. Trigger starts the delay and Cancel drops a pending move. The GameObject
 * overload accepts only the container's own object.
 */
using System;
using Tools;
using Tools.Interfaces;
using UniRx;
using UnityEngine;

namespace Tools2D.Direction
{
    public class DirectionalObjectTeleporter : MonoBehaviour, ITriggerable, ITeleporter
    {
        /// <summary>
        /// Holds the pending timer. Assigning a new one disposes the previous one, so re-triggering
        /// restarts the delay instead of queueing a second teleport.
        /// </summary>
        private readonly SerialDisposable _disposable = new();

        [SerializeField]
        private Transform _newPosition;

        [SerializeField]
        private Direction2D _newDirection;

        [SerializeField]
        private bool _doNotChangeDirection;

        [SerializeField]
        private float _triggerDelaySec;

        [SerializeField]
        [Tooltip("If not set, will take the current game object")]
        private Optional<DirectionDataContainer> _directionalObject;

        private DirectionDataContainer _directionData;

        protected virtual void Awake()
        {
            _disposable.AddTo(gameObject);
            // Uses the inspector reference when it is enabled, and otherwise searches this object
            // and its parents.
            _directionData = _directionalObject.Enabled ? _directionalObject.Value : GetComponentInParent<DirectionDataContainer>();
        }

        public void Teleport()
        {
            _directionData.transform.position = _newPosition.transform.position;
            if (!_doNotChangeDirection)
                _directionData.SetDirection(_newDirection);
        }

        public void OverrideDestination(Transform destination) => _newPosition = destination;

        public void Trigger(GameObject source)
        {
            _disposable.Disposable = Observable.Timer(TimeSpan.FromSeconds(_triggerDelaySec)).Subscribe(_ => Teleport());
        }

        public void Cancel() => _disposable.Disposable?.Dispose();

        public bool HasNoEffect() => false;

        /// <summary>
        /// Only the container's own object can be moved, since Teleport repositions that object.
        /// </summary>
        public bool CanBeTeleported(GameObject target) => target == _directionData.gameObject;

        public void Teleport(GameObject target)
        {
            if (CanBeTeleported(target))
                Trigger(target);
        }
    }
}
