/*
 * Fires this trigger when the chosen disembarkation spot releases the chosen passenger; if the
 * trigger has no effect at Start, it never subscribes.
 */
using Tools;
using UnityEngine;
using UniRx;

namespace Tools2D.PassengerCarrier
{
    public class TriggerAfterPassengerDisembark : BaseTrigger
    {
        [SerializeField]
        private PassengerDisembarkationSpot _disembarkationSpot;
        [SerializeField]
        PotentialPassenger _passenger;

        void Start()
        {
            if (HasNoEffect()) return;

            _disembarkationSpot.OnPassengerDisembark
                .Where(info => info.Passenger == _passenger)
                .Subscribe(_ => Trigger(null))
                .AddTo(gameObject);
        }
    }
}
