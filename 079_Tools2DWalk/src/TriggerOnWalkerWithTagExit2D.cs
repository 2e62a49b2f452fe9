/*
 * Fires the base trigger when a collider with the chosen tag leaves. Without a
 * DirectionDataContainer it fires unconditionally. Otherwise it fires only if the optional "must
 * be moving" check passes at the moment of exit.
 */
using Tools;
using Tools2D.Direction;
using UnityEngine;
using Observable = UniRx.Observable;

namespace Tools2D.Walk
{
    internal sealed class TriggerOnWalkerWithTagExit2D : BaseTrigger
    {
        [SerializeField][TagSelector] private string _tag;
        [SerializeField] private bool _onlyIfPlayerIsMoving;

        private void OnTriggerExit2D(Collider2D collision)
        {
            TriggerCheck(collision);
        }

        private void TriggerCheck(Collider2D collision)
        {
            if (!collision.CompareTag(_tag))
            {
                return;
            }

            DirectionDataContainer directionContainer = collision.gameObject.GetComponent<DirectionDataContainer>();
            if (directionContainer == null)
            {
                Trigger();
                return;
            }

            // Nothing is retried: if the walker is standing still when it exits with
            // _onlyIfPlayerIsMoving set, that exit is ignored.
            if (ShouldTrigger(directionContainer.DirectionProperty.Value, directionContainer.IsMoving.Value))
            {
                Trigger(collision);
                return;
            }

        }

        private bool ShouldTrigger(Direction2D direction, bool isMoving)
        {
            if (_onlyIfPlayerIsMoving && !isMoving)
            {
                return false;
            }
            return true;
        }

        private void Trigger(Collider2D collision)
        {
            Trigger();
        }
    }
}
