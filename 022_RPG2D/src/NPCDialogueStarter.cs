/*
 * Starts a configured NPC dialogue through the NPCDialogueManager singleton, either directly or
 * when triggered. The trigger source is ignored, and the forceOpen flag decides whether a running
 * dialogue is canceled first.
 */
using Dialogue;
using Tools;
using Tools2D.NPC;
using UnityEngine;

namespace RPG2D
{
    public class NPCDialogueStarter : MonoBehaviour, ITriggerable
    {
        [SerializeField]
        private DialogueNodeData _dialogue;

        [SerializeField]
        private NPCData _npc;

        [SerializeField]
        private bool _forceOpen;


        /// <summary>
        /// Always reports that triggering has an effect.
        /// </summary>
        public bool HasNoEffect()
        {
            return false;
        }

        public void StartDialogue()
        {
            NPCDialogueManager.Instance.StartDialogueWithNPC(_dialogue, _npc, _forceOpen);
        }

        public void Trigger(GameObject source)
        {
            StartDialogue();
        }
    }
}
