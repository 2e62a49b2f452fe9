/*
 * Keeps every passenger facing the same direction as the carrier's DirectionDataContainer,
 * skipping passengers that have none.
 */
using UniRx;
using UnityEngine;

namespace Tools2D.PassengerCarrier
{
    [RequireComponent(typeof(PassengerCarrier))]
    [RequireComponent(typeof(Direction.DirectionDataContainer))]
    public class PassengersDirectionSetter : MonoBehaviour
    {
        private PassengerCarrier _carrier;

        private void Awake()
        {
            var data = GetComponent<Direction.DirectionDataContainer>();
            _carrier = GetComponent<PassengerCarrier>();

            // CombineLatest waits until both sources have emitted, and this count stream does not
            // emit the current count. Nothing is applied before the first boarding or leaving;
            // after that, any change re-applies the latest direction at most once per frame.
            Observable.CombineLatest(_carrier.Passengers.ObserveCountChanged(), data.DirectionProperty,
                    (count, direction) => direction)
                .ThrottleFrame(0, FrameCountType.EndOfFrame)
                .Subscribe(OnDirectionChanged).AddTo(gameObject);
        }

        private void OnDirectionChanged(Direction.Direction2D direction)
        {
            foreach (var passenger in _carrier.Passengers)
            {
                if(passenger.DirectionData == null){continue;}

                passenger.DirectionData.SetDirection(direction);
            }
        }
    }
}
