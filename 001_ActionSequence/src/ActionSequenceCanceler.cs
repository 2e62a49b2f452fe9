/*
 * Cancels the Inspector-assigned ActionSequenceStarter's sequence whenever triggered, ignoring the
 * source; HasNoEffect always reports false.
 */
using Tools;
using UnityEngine;

namespace ActionSequence
{
    sealed class ActionSequenceCanceler : MonoBehaviour, ITriggerable
    {
        [SerializeField]
        ActionSequenceStarter _actionSequence;

        public bool HasNoEffect()
            => false;

        public void Trigger(GameObject source)
        {
            _actionSequence.Cancel();
        }
    }
}
