/*
 * Trigger that cancels the running dialogue through the dialogue manager, which ignores the call
 * when nothing is running.
 */
using Tools;
using UnityEngine;

namespace Dialogue
{
    sealed class DialogueCanceler : MonoBehaviour, ITriggerable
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
