/*
 * Fires this trigger when the disembarkation spot reports that the chosen passenger was released
 * there, matching the passenger by reference.
 */
using Tools;
using UniRx;
using UnityEngine;

namespace Tools2D.PassengerCarrier
{
    public class TriggerAfterPassengerDisembark : BaseTrigger
    {
        [SerializeField]
        private PassengerDisembarkationSpot _disembarkationSpot;

        [SerializeField]
        private PotentialPassenger _passenger;

        private void Start()
        {
            if (HasNoEffect()) { return; }

            _disembarkationSpot.OnPassengerDisembark
                .Where(info => info.Passenger == _passenger)
                .Subscribe(_ => Trigger()).AddTo(gameObject);
        }
    }
}
