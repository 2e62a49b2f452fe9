/*
 * Fires this trigger when the chosen passenger leaves the carrier, matching by GameObject just as
 * the carrier identifies passengers.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Tools2D.PassengerCarrier
{
    public class TriggerAfterPassengerDisembarkFromCarrier : BaseTrigger
    {
        [SerializeField]
        private PassengerCarrier _carrier;

        [SerializeField]
        private PotentialPassenger _passenger;

        private void Start()
        {
            if (HasNoEffect()) { return; }

            _carrier.Passengers.ObserveRemove()
                .Where(p => p.Value.Object == _passenger.Object)
                .Subscribe(_ => Trigger()).AddTo(gameObject);
        }
    }
}
