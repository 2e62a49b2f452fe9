/*
 * Skips the current sequence of the ActionSequenceStarter assigned in the Inspector whenever
 * triggered; the source argument is ignored.
 */
using UnityEngine;
using Tools;

namespace ActionSequence
{
    public class ActionSequenceSkipper : MonoBehaviour, ITriggerable
    {
        [SerializeField]
        ActionSequenceStarter _actionSequence;

        public bool HasNoEffect()
            => false;

        public void Trigger(GameObject source)
        {
            _actionSequence.SkipCurrentSequence();
        }
    }
}
