/*
 * Keeps every passenger facing the same direction as the carrier.
 */
using Tools2D.Direction;
using UniRx;
using UnityEngine;

namespace Tools2D.PassengerCarrier
{
    [RequireComponent(typeof(PassengerCarrier))]
    [RequireComponent(typeof(DirectionDataContainer))]
    public class PassengersDirectionSetter : MonoBehaviour
    {
        PassengerCarrier _carrier;

        void Awake()
        {
            var directionContainer = GetComponent<DirectionDataContainer>();
            _carrier = GetComponent<PassengerCarrier>();

            // CombineLatest emits only once both sources have produced a value, and this count
            // stream does not send the current count, so nothing is applied until the passenger
            // count first changes. After that, any change in count or direction applies the latest
            // direction again.
            Observable.CombineLatest(
                _carrier.Passengers.ObserveCountChanged(),
                directionContainer.DirectionProperty,
                (count, direction) => direction)
                .ThrottleFrame(0, FrameCountType.EndOfFrame) // wait for new passenger items to subscribe before changing direction
                .Subscribe(OnDirectionChanged)
                .AddTo(gameObject);
        }

        private void OnDirectionChanged(Direction2D direction)
        {
            foreach (var passenger in _carrier.Passengers)
            {
                if (passenger.DirectionData == null) continue;
                passenger.DirectionData.SetDirection(direction);
            }
        }
    }
}
