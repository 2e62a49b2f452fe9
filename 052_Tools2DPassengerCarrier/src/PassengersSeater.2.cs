/*
 * Places passengers on seats by their SeatIndex. On enable it seats those already aboard, then
 * seats each newly added passenger while enabled.
 */
using UniRx;
using UnityEngine;

namespace Tools2D.PassengerCarrier
{
    public class PassengersSeater : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("Ordered by Index")]
        private PassengerSeat[] _seats;

        private PassengerCarrier _carrier;

        private void Awake()
        {
            _carrier = GetComponentInParent<PassengerCarrier>();
        }

        private void OnEnable()
        {
            // A disposed CompositeDisposable cannot take new subscriptions, so a fresh one is made
            // on every enable after the old one is disposed.
            _disposable?.Dispose();
            _disposable = new CompositeDisposable();

            ManageAlreadyCarriedPassengers(_carrier.Passengers);

            _carrier.Passengers.ObserveAdd()
                .Subscribe(p =>
                {
                    PutPassengerOnSeat(p.Value);
                }).AddTo(_disposable);
        }

        private void OnDisable()
        {
            _disposable?.Dispose();
        }

        private CompositeDisposable _disposable = new CompositeDisposable();

        private void PutPassengerOnSeat(IPassenger passenger)
        {
            // SeatIndex must lie between 0 and _seats.Length - 1; with three seats, for example, a
            // passenger with index 3 throws.
            _seats[passenger.SeatIndex].SeatOn(passenger);
        }

        private void ManageAlreadyCarriedPassengers(IReactiveCollection<IPassenger> passengers)
        {
            foreach (var passenger in passengers)
            {
                PutPassengerOnSeat(passenger);
            }
        }
    }
}
