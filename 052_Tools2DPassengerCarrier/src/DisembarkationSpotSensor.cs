/*
 * Tracks which disembarkation spots the carrier's trigger collider currently overlaps and exposes
 * one of them as DetectedSpot. Entering a spot always makes it the detected one. Leaving a spot
 * falls back to one of the spots still in the set, or to null when none is left.
 */
using System.Collections.Generic;
using System.Linq;
using Tools;
using UniRx;
using UnityEngine;

namespace Tools2D.PassengerCarrier
{
    [RequireComponent(typeof(PassengerCarrier))]
    public class DisembarkationSpotSensor : MonoBehaviour
    {
        private PassengerCarrier _carrier;
        readonly ReactiveProperty<PassengerDisembarkationSpot> _detectedSpot = new ReactiveProperty<PassengerDisembarkationSpot>();
        readonly HashSet<PassengerDisembarkationSpot> _detectedSpots = new HashSet<PassengerDisembarkationSpot>();

        public PassengerCarrier Carrier => _carrier ?? (_carrier = GetComponent<PassengerCarrier>());
        public IReadOnlyReactiveProperty<PassengerDisembarkationSpot> DetectedSpot => _detectedSpot;

        void OnTriggerEnter2D(Collider2D collision)
        {
            var spot = collision.GetComponent<PassengerDisembarkationSpot>();
            if (spot != null)
            {
                AddSpot(spot);
            }

        }

        void AddSpot(PassengerDisembarkationSpot spot)
        {
            _detectedSpots.Add(spot);
            _detectedSpot.Value = spot;
        }

        void RemoveSpot(PassengerDisembarkationSpot spot)
        {
            _detectedSpots.Remove(spot);
            if (_detectedSpots.Count == 0)
            {
                _detectedSpot.Value = null;
            }
            else
            {
                // HashSet order is unspecified, so which remaining spot becomes current does not
                // follow the order in which the spots were entered.
                _detectedSpot.Value = _detectedSpots.First();
            }
        }

        void OnTriggerExit2D(Collider2D collision)
        {
            // DetectedSpot is null only while the set is empty, so in that case there is nothing
            // to remove.
            if (_detectedSpot.Value == null) return;
            var spot = collision.GetComponent<PassengerDisembarkationSpot>();
            if (spot != null)
            {
                RemoveSpot(spot);
            }
        }
    }
}
