/*
 * Holds the passengers currently aboard a carrier, together with the physics state each one had
 * before boarding. AddPassenger records that state, marks the passenger as boarded and switches
 * off its colliders and rigidbody simulation. ReleasePassenger reverses this and places the
 * passenger where a PassengerDisembarkInfo says. Other components react through the Passengers
 * collection, whose add notification fires before Board is called and whose remove notification
 * fires before the passenger is moved out.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

namespace Tools2D.PassengerCarrier
{
    public class PassengerCarrier : MonoBehaviour
    {
        [SerializeField]
        string _key;
        readonly ReactiveCollection<IPassenger> _passengers = new ReactiveCollection<IPassenger>();
        readonly Dictionary<IPassenger, PassengerBoardedInfo> _passengersBoardedInfo = new Dictionary<IPassenger, PassengerBoardedInfo>();

        public string Key => _key;
        public IReactiveCollection<IPassenger> Passengers => _passengers;

        public void AddPassenger(IPassenger passenger, PassengerBoardedInfo boarderInfo = null)
        {
            if (ContainsPassenger(passenger)) return;

            _passengers.Add(passenger);
            // The info must be captured before AttachPassenger disables the colliders, or every
            // recorded initial state would be false.
            _passengersBoardedInfo[passenger] = boarderInfo ?? new PassengerBoardedInfo(passenger);
            passenger.Board(this);
            AttachPassenger(passenger);
        }

        void AttachPassenger(IPassenger passenger)
        {
            // Only colliders on active children are disabled here, while PassengerBoardedInfo also
            // records colliders on inactive children.
            var colliders = passenger.Object.GetComponentsInChildren<Collider2D>();
            foreach (var collid in colliders)
            {
                collid.enabled = false;
            }
            var rb = passenger.Object.GetComponent<Rigidbody2D>();
            if (rb != null)
            {
                rb.simulated = false;
            }
        }

        /// <summary>
        /// Membership is checked by GameObject, not by passenger reference, so two passenger
        /// components on one object count as the same passenger.
        /// </summary>
        public bool ContainsPassenger(IPassenger passenger)
        {
            return _passengers.Any(p => p.Object == passenger.Object);
        }

        public bool ReleasePassenger(PassengerDisembarkInfo info)
        {
            if (!ContainsPassenger(info.Passenger)) return false;

            // Removing first notifies remove subscribers before the passenger's position, layer
            // and physics are restored.
            _passengers.Remove(info.Passenger);

            info.Passenger.Object.transform.parent = info.Parent.transform;
            info.Passenger.Object.transform.localPosition = info.LocalPosition;
            info.Passenger.RestoreDefaultSortingLayer();
            if (info.Passenger.DirectionData != null)
            {
                info.Passenger.DirectionData.SetDirection(info.Direction);
            }
            LetPassengerFree(info.Passenger);
            info.Passenger.Unboard(this);

            return true;
        }

        public PassengerBoardedInfo GetBoardedInfo(IPassenger passenger)
        {
            PassengerBoardedInfo info;
            if (_passengersBoardedInfo.TryGetValue(passenger, out info))
                return info;

            return null;
        }

        private void LetPassengerFree(IPassenger passenger)
        {
            PassengerBoardedInfo info;
            if (!_passengersBoardedInfo.TryGetValue(passenger, out info)) return;

            var colliders = passenger.Object.GetComponentsInChildren<Collider2D>();
            foreach (var collid in colliders)
            {
                // Every collider found now must have been recorded at boarding; a collider added
                // since then is not a key, and the lookup throws.
                collid.enabled = info.ColliderInitStates[collid];
            }
            var rb = passenger.Object.GetComponent<Rigidbody2D>();
            if (rb != null)
            {
                rb.simulated = info.IsRigibodyActive;
            }
        }

        public bool ContainsPlayer()
        {
            return Passengers.Any(p => p.IsPlayer);
        }

        public class PassengerBoardedInfo
        {
            public readonly bool IsRigibodyActive;
            public readonly Dictionary<Collider2D, bool> ColliderInitStates = new Dictionary<Collider2D, bool>();

            public PassengerBoardedInfo(IPassenger passenger)
            {
                var rb = passenger.Object.GetComponent<Rigidbody2D>();
                if (rb != null)
                {
                    // Without a rigidbody this stays false, but LetPassengerFree reads it only
                    // when a rigidbody exists.
                    IsRigibodyActive = rb.simulated;
                }

                var colliders = passenger.Object.GetComponentsInChildren<Collider2D>(true);
                foreach (var collid in colliders)
                {
                    ColliderInitStates[collid] = collid.enabled;
                }
            }
        }
    }
}
