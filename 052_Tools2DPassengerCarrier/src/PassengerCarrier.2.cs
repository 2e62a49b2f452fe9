/*
 * Keeps the list of passengers riding this carrier, switching their physics off while aboard and
 * back on when they leave. AddPassenger records each passenger's collider and Rigidbody2D states
 * in a PassengerBoardedInfo, then disables them. ReleasePassenger reparents and places the
 * passenger, restores its sorting layer and direction, then puts the recorded physics states back.
 * Other components watch the reactive Passengers collection to seat, orient, save and play sounds
 * for passengers, so every add and remove here drives them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Tools2D.PassengerCarrier
{
    public class PassengerCarrier : MonoBehaviour
    {
        [SerializeField]
        private string _key;

        public string Key => _key;

        private readonly ReactiveCollection<IPassenger> _passengers = new ReactiveCollection<IPassenger>();
        public IReactiveCollection<IPassenger> Passengers => _passengers;

        private readonly Dictionary<IPassenger, PassengerBoardedInfo> _passengersBoardedInfo =
            new Dictionary<IPassenger, PassengerBoardedInfo>();

        public void AddPassenger(IPassenger passenger, PassengerBoardedInfo boarderInfo = null)
        {
            if (ContainsPassenger(passenger)) { return; }

            // Adding notifies ObserveAdd subscribers synchronously, so they run before the boarded
            // info is stored and before Board is called.
            _passengers.Add(passenger);
            // The states are captured here, before AttachPassenger disables anything, so the
            // recorded values are the passenger's original ones.
            _passengersBoardedInfo[passenger] = boarderInfo ?? new PassengerBoardedInfo(passenger);
            passenger.Board(this);

            AttachPassenger(passenger);
        }

        private void AttachPassenger(IPassenger passenger)
        {
            foreach (var col in passenger.Object.GetComponentsInChildren<Collider2D>()) { col.enabled = false; }

            var rb = passenger.Object.GetComponent<Rigidbody2D>();
            if (rb != null) { rb.simulated = false; }
        }

        public bool ContainsPassenger(IPassenger passenger)
        {
            // Identity is by GameObject, so two IPassenger instances on the same object count as
            // one passenger.
            return _passengers.Any(p => p.Object == passenger.Object);
        }

        public bool ReleasePassenger(PassengerDisembarkInfo info)
        {
            if (!ContainsPassenger(info.Passenger)) { return false; }

            _passengers.Remove(info.Passenger);
            info.Passenger.Object.transform.parent = info.Parent.transform;
            info.Passenger.Object.transform.localPosition = info.LocalPosition;
            info.Passenger.RestoreDefaultSortingLayer();

            if (info.Passenger.DirectionData != null) { info.Passenger.DirectionData.SetDirection(info.Direction); }

            LetPassengerFree(info.Passenger);
            info.Passenger.Unboard(this);
            return true;
        }

        public PassengerBoardedInfo GetBoardedInfo(IPassenger passenger)
        {
            return _passengersBoardedInfo.TryGetValue(passenger, out var info) ? info : null;
        }

        private void LetPassengerFree(IPassenger passenger)
        {
            if (_passengersBoardedInfo.TryGetValue(passenger, out var info) == false) { return; }
            foreach (var col in passenger.Object.GetComponentsInChildren<Collider2D>())
            {
                // Each collider goes back to the enabled state recorded at boarding rather than
                // simply being enabled.
                col.enabled = info.ColliderInitStates[col];
            }

            var rb = passenger.Object.GetComponent<Rigidbody2D>();
            if (rb != null) { rb.simulated = info.IsRigibodyActive; }
        }

        public bool ContainsPlayer()
        {
            return _passengers.Any(p => p.IsPlayer);
        }

        public class PassengerBoardedInfo
        {
            public readonly bool IsRigibodyActive;
            public readonly Dictionary<Collider2D, bool> ColliderInitStates = new Dictionary<Collider2D, bool>();

            public PassengerBoardedInfo(IPassenger passenger)
            {
                var rb = passenger.Object.GetComponent<Rigidbody2D>();
                // With no Rigidbody2D the flag keeps its default of false.
                if (rb != null) { IsRigibodyActive = rb.simulated; }

                // Passing true also records colliders on inactive children, while AttachPassenger
                // only disables colliders on active ones.
                foreach (var col in passenger.Object.GetComponentsInChildren<Collider2D>(true))
                {
                    ColliderInitStates[col] = col.enabled;
                }
            }
        }
    }
}
