/*
 * Describes where each passenger should be set down and releases them from a carrier. Each
 * PassengerDisembarkInfo names a passenger, a new parent, a local position and a facing direction,
 * which PassengerCarrier.ReleasePassenger applies.
 */
using System;
using Tools;
using Tools2D.Direction;
using UniRx;
using UnityEngine;

namespace Tools2D.PassengerCarrier
{
    [Serializable]
    public class PassengerDisembarkInfo
    {
        [SerializeField]
        private PotentialPassenger _passenger;

        [SerializeField]
        private GameObject _parent;

        [SerializeField]
        private Vector2 _localPosition;

        [SerializeField]
        private Direction2D _direction;

        public Vector2 LocalPosition => _localPosition;

        public GameObject Parent => _parent;

        public PotentialPassenger Passenger => _passenger;

        public Direction2D Direction => _direction;
    }

    [RequireComponent(typeof(Collider2D))]
    public class PassengerDisembarkationSpot : MonoBehaviour
    {
        [SerializeField]
        private PassengerDisembarkInfo[] _passengers;

        /// <summary>
        /// Signals the end of a DisembarkAll call and carries no data.
        /// </summary>
        private readonly Subject<Unit> _onDisembark = new Subject<Unit>();
        public IObservable<Unit> OnDisembark => _onDisembark;

        private readonly Subject<PassengerDisembarkInfo> _onPassengerDisembark =
            new Subject<PassengerDisembarkInfo>();

        public IObservable<PassengerDisembarkInfo> OnPassengerDisembark => _onPassengerDisembark;

        /// <summary>
        /// Tries every configured passenger. ReleasePassenger returns false for those not aboard,
        /// so only passengers actually released raise OnPassengerDisembark. OnDisembark fires once
        /// afterwards, even when nobody was released.
        /// </summary>
        public void DisembarkAll(PassengerCarrier carrier)
        {
            foreach (var passengerDisembarkInfo in _passengers)
            {
                if (carrier.ReleasePassenger(passengerDisembarkInfo))
                {
                    _onPassengerDisembark.OnNext(passengerDisembarkInfo);
                }
            }

            _onDisembark.OnNext(Unit.Default);
        }
    }
}
