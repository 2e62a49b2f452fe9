/*
 * Saves which carrier holds the player: once at start and after each passenger count change, it
 * stores this carrier's Key if the player is aboard, or an empty string otherwise.
 */
using UniRx;
using UnityEngine;

namespace Tools2D.PassengerCarrier
{
    [RequireComponent(typeof(PassengerCarrier))]
    public class PlayerCarriedStatusSetter : MonoBehaviour
    {
        [SerializeField]
        private PassengerCarrierSavedDataHolder _carrierSavedData;

        private PassengerCarrier _carrier;

        private void Awake()
        {
            // GetComponentInParent checks this object first, so it finds the required
            // PassengerCarrier here.
            _carrier = GetComponentInParent<PassengerCarrier>();

            _carrier.Passengers.ObserveCountChanged(true)
                .ThrottleFrame(0, FrameCountType.EndOfFrame).Subscribe(_ => OnPassengersChanged()).AddTo(gameObject);
        }

        private void OnPassengersChanged()
        {
            _carrierSavedData.SetCarrier(_carrier.ContainsPlayer() ? _carrier.Key : string.Empty);
        }
    }
}
