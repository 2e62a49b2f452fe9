/*
 * Fires the base trigger when one of the listed colliders leaves, optionally only if its walker is
 * moving at that moment. The DirectionDataContainer is searched in the collider's parents. Without
 * it, the exit is ignored.
 */
using System;
using System.Linq;
using Tools;
using Tools2D.Direction;
using UnityEngine;

namespace Tools2D.Walk
{
    internal sealed class TriggerOnWalkersExit2D : BaseTrigger
    {
        [SerializeField] private Collider2D[] _walkers;
        [SerializeField] private bool _onlyIfMoving;

        private void OnTriggerExit2D(Collider2D collision)
        {
            if (!_walkers.Contains(collision))
            {
                return;
            }

            // Searching parents lets a child collider of the walker reach the root container.
            DirectionDataContainer directionContainer = collision.gameObject.GetComponentInParent<DirectionDataContainer>();
            if (directionContainer == null)
            {
                return;
            }

            if (ShouldTrigger(directionContainer.DirectionProperty.Value, directionContainer.IsMoving.Value))
            {
                Trigger();
                return;
            }

        }

        private bool ShouldTrigger(Direction2D direction, bool isMoving)
        {
            if (_onlyIfMoving && !isMoving)
            {
                return false;
            }
            return true;
        }
    }
}
