/*
 * Trigger target that cancels the running dialogue through the DialogueManager singleton, and
 * always reports that triggering has an effect.
 */
using Tools;
using UnityEngine;

namespace Dialogue
{
    internal sealed class DialogueCanceler : MonoBehaviour, ITriggerable
    {
        public bool HasNoEffect()
        {
            return false;
        }

        public void Trigger(GameObject source)
        {
            Singleton<DialogueManager>.Instance.CancelDialogue();
        }
    }
}
