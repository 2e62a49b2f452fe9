/*
 * Triggerable that calls MarkAsDirty on a configured dictionary data variable each time it is
 * fired.
 */
using UnityEngine;

namespace Tools
{
    internal sealed class MarkDictionaryVariableAsDirty : MonoBehaviour, ITriggerable
    {
        [SerializeField]
        private DictionaryDataVariable _variable;

        public bool HasNoEffect()
        {
            return false;
        }

        public void Trigger(GameObject source)
        {
            _variable.MarkAsDirty();
        }
    }
}
