/*
 * While an info dialogue runs on the sibling DialogueManager, the sibling NPC data container holds
 * the configured player NPC; it is set back to null when the info dialogue finishes. Both
 * subscriptions end with the game object.
 */
using Dialogue;
using Tools2D.NPC;
using UniRx;
using UnityEngine;

namespace RPG2D
{
    [RequireComponent(typeof(DialogueManager))]
    [RequireComponent(typeof(NPCReactiveDataContainer))]
    public class TextInfoFakeNPCSetter : MonoBehaviour
    {
        [SerializeField]
        private NPCData _playerNPC;

        private void Start()
        {
            NPCReactiveDataContainer npcData = GetComponent<NPCReactiveDataContainer>();
            DialogueManager dialogueManager = GetComponent<DialogueManager>();

            dialogueManager.OnInfoDialogueStarted.Subscribe(_ =>
            {
                npcData.SetValue(_playerNPC, false);
            }).AddTo(gameObject);

            dialogueManager.OnInfoDialogueFinished.Subscribe(_ =>
            {
                npcData.SetValue(null, false);
            }).AddTo(gameObject);
        }

    }
}
