/*
 * Releases a configured set of passengers from a given carrier at this spot. Each passenger that
 * is actually released raises OnPassengerDisembark, and OnDisembark fires once after the loop.
 */
using System;
using Tools;
using UnityEngine;
using UniRx;

namespace Tools2D.PassengerCarrier
{
    [RequireComponent(typeof(Collider2D))]
    public class PassengerDisembarkationSpot : MonoBehaviour
    {
        [SerializeField]
        private PassengerDisembarkInfo[] _passengers;
        readonly Subject<Unit> _onDisembark = new Subject<Unit>();
        readonly Subject<PassengerDisembarkInfo> _onPassengerDisembark = new Subject<PassengerDisembarkInfo>();

        public IObservable<Unit> OnDisembark => _onDisembark;
        public IObservable<PassengerDisembarkInfo> OnPassengerDisembark => _onPassengerDisembark;

        public void DisembarkAll(PassengerCarrier carrier)
        {
            foreach (var passenger in _passengers)
            {
                // Returns false for passengers not aboard this carrier, and those are skipped;
                // OnDisembark still fires even if no passenger was released.
                if (carrier.ReleasePassenger(passenger))
                {
                    _onPassengerDisembark.OnNext(passenger);
                }
            }
            _onDisembark.OnNext(Unit.Default);
        }
    }
}
