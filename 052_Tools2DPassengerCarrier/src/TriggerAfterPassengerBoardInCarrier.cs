/*
 * Fires this trigger when the chosen passenger is added to the chosen carrier. It does nothing if
 * no passenger is set or if HasNoEffect returns true.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Tools2D.PassengerCarrier
{
    public class TriggerAfterPassengerBoardInCarrier : BaseTrigger
    {
        [SerializeField]
        private PassengerCarrier _carrier;

        [SerializeField]
        private PotentialPassenger _passenger;

        private void Start()
        {
            if(_passenger == null){ return;}
            if (HasNoEffect()) { return; }
            _carrier.Passengers.ObserveAdd()
                .Where(p => p.Value == _passenger)
                .Subscribe(_ => Trigger()).AddTo(gameObject);
        }
    }
}
