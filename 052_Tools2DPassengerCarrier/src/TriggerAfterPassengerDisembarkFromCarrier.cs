/*
 * Fires this trigger whenever the chosen passenger is removed from the chosen carrier, matched by
 * GameObject; if the trigger has no effect at Start, it never subscribes.
 */
using Tools;
using UnityEngine;
using UniRx;

namespace Tools2D.PassengerCarrier
{
    public class TriggerAfterPassengerDisembarkFromCarrier : BaseTrigger
    {
        [SerializeField]
        PassengerCarrier _carrier;
        [SerializeField]
        PotentialPassenger _passenger;

        void Start()
        {
            if (HasNoEffect()) return;

            _carrier.Passengers.ObserveRemove()
                .Where(p => p.Value.Object == _passenger.Object)
                .Subscribe(_ => Trigger(null))
                .AddTo(gameObject);
        }
    }
}
