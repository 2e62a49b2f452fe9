/*
 * Fires its BaseTrigger at the moment the configured walker collider leaves, optionally only if
 * the walker's DirectionDataContainer reports it moving right then; no watch continues after the
 * exit.
 */
using Tools;
using UnityEngine;

namespace Tools2D.Walk
{
    internal sealed class TriggerOnWalkerExit2D : BaseTrigger
    {
        [SerializeField]
        private Collider2D _walkerCollider;
        [SerializeField]
        private bool _onlyIfMoving;


        private void OnTriggerExit2D(Collider2D collision)
        {
            if (collision != _walkerCollider)
            {
                return;
            }

            var directionContainer = collision.gameObject.GetComponentInParent<Direction.DirectionDataContainer>();
            if (directionContainer == null)
            {
                return;
            }

            if (ShouldTrigger(directionContainer.DirectionProperty.Value, directionContainer.IsMoving.Value))
            {
                Trigger(null);
                return;
            }
        }

        /// <summary>
        /// The direction is passed in, but only the moving flag decides the result.
        /// </summary>
        private bool ShouldTrigger(Direction.Direction2D direction, bool isMoving)
        {
            if (_onlyIfMoving && !isMoving)
            {
                return false;
            }

            return true;
        }
    }
}
