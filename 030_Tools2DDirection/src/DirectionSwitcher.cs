/*
 * Trigger hook that sets the referenced container to a fixed inspector direction, and reports no
 * effect when no container is assigned.
 */
using Tools;
using UnityEngine;

namespace Tools2D.Direction
{
    internal sealed class DirectionSwitcher : MonoBehaviour, ITriggerable
    {
        [SerializeField]
        private DirectionDataContainer _directionData;

        [SerializeField]
        private Direction2D _newDirection;

        public bool HasNoEffect() => _directionData == null;

        public void Trigger(GameObject source) => _directionData.SetDirection(_newDirection);
    }
}
