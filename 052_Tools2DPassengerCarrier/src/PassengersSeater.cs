/*
 * Places the carrier's passengers on seats, using each passenger's SeatIndex as the index into the
 * seat array.
 */
using Tools;
using UnityEngine;
using UniRx;

namespace Tools2D.PassengerCarrier
{
    public class PassengersSeater : MonoBehaviour
    {
        [SerializeField, Tooltip("Ordered by Index")]
        PassengerSeat[] _seats;
        PassengerCarrier _carrier;
        CompositeDisposable _disposable = new CompositeDisposable();

        void Awake()
        {
            _carrier = GetComponentInParent<PassengerCarrier>();
        }

        /// <summary>
        /// Each enable drops the old subscription, seats everyone already aboard and then listens
        /// for additions, so passengers added while this was disabled are seated on the next
        /// enable. Awake runs before OnEnable, so the carrier has already been found.
        /// </summary>
        private void OnEnable()
        {
            _disposable?.Dispose();
            _disposable = new CompositeDisposable();

            ManageAlreadyCarriedPassengers(_carrier.Passengers);

            _carrier.Passengers.ObserveAdd()
                .Subscribe(p => PutPassengerOnSeat(p.Value))
                .AddTo(_disposable);
        }

        private void OnDisable()
        {
            _disposable?.Dispose();
        }

        void PutPassengerOnSeat(IPassenger passenger)
        {
            // SeatIndex must lie within the array; with three seats, only indices 0 to 2 are
            // valid.
            _seats[passenger.SeatIndex].SeatOn(passenger);
        }

        void ManageAlreadyCarriedPassengers(IReactiveCollection<IPassenger> passengers)
        {
            foreach (var passenger in passengers)
            {
                PutPassengerOnSeat(passenger);
            }
        }
    }
}
