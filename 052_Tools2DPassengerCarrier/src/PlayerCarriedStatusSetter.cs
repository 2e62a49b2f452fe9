/*
 * Records in the saved data which carrier holds the player. After each change in passenger count,
 * and once for the initial count, it writes at the end of the frame this carrier's key if the
 * player is aboard, or an empty string if not, and saves each time.
 */
using Tools;
using UnityEngine;
using UniRx;

namespace Tools2D.PassengerCarrier
{
    [RequireComponent(typeof(PassengerCarrier))]
    public class PlayerCarriedStatusSetter : MonoBehaviour
    {
        [SerializeField]
        PassengerCarrierSavedDataHolder _carrierSavedData;
        PassengerCarrier _carrier;

        private void Awake()
        {
            _carrier = GetComponentInParent<PassengerCarrier>();

            _carrier.Passengers.ObserveCountChanged(true)
                .ThrottleFrame(0, FrameCountType.EndOfFrame)
                .Subscribe(_ => OnPassengersChanged())
                .AddTo(gameObject);
        }

        void OnPassengersChanged()
        {
            _carrierSavedData.SetCarrier(_carrier.ContainsPlayer() ? _carrier.Key : string.Empty);
        }

    }
}
