/*
 * Keeps the sibling teleporter's destination in step with the current floor. On Start it
 * subscribes to the floor variable. For each value, it sets the destination from the first entry
 * for that floor, or from the first entry in the list when none matches.
 */
using System.Linq;
using Tools;
using Tools2D.Direction;
using UniRx;
using UnityEngine;

namespace RPG2D
{
    [RequireComponent(typeof(DirectionalObjectTeleporterOnTriggerEnter2D))]
    internal sealed class TeleporterDestinationOverriderAccordingToCurrentFloor : MonoBehaviour
    {
        [System.Serializable]
        private class FloorAndDestination
        {
            public int Floor;
            public Transform Destination;
        }

        [SerializeField]
        private IntReactiveVariable _currentFloor;
        [SerializeField]
        [Tooltip("If no floor are corresponding, default is the first one of this list")]
        private FloorAndDestination[] _destinations;

        private DirectionalObjectTeleporterOnTriggerEnter2D _teleporter;

        private void Start()
        {
            // A null or empty list leaves the teleporter untouched and never subscribes, which
            // also keeps the index-0 fallback below from failing.
            if(_destinations.IsNullOrEmpty())
            {
                return;
            }
            _teleporter = GetComponent<DirectionalObjectTeleporterOnTriggerEnter2D>();
            _currentFloor.Property.Subscribe(OnFloorChanged).AddTo(gameObject);
        }

        private void OnFloorChanged(int floor)
        {
            var floorAndDestination = _destinations.FirstOrDefault(d => d.Floor == floor);
            if(floorAndDestination == null)
            {
                // Example: with entries for floors 1 and 3, reaching floor 2 sends the teleporter
                // to floor 1's destination.
                floorAndDestination = _destinations[0];
            }

            _teleporter.OverrideDestination(floorAndDestination.Destination);

        }
    }
}
