/*
 * Picks the dialogue for an NPC from what followers are doing. The entries are scanned in array
 * order, and the first whose follower is following its paired target supplies the dialogue. When
 * no entry matches, the default dialogue is returned.
 */
using Dialogue;
using System;
using Tools2D.Walk;
using UnityEngine;

namespace RPG2D
{
    internal sealed class DialogueBasedOnFollowerSelector : MonoBehaviour, IDialogueSelector
    {
        [System.Serializable]
        public class DialogueBasedOnFollower
        {
            public TargetFollowWalkerAI Follower;
            public GameObject Target;
            public DialogueNodeData Dialogue;
        }

        [SerializeField]
        private DialogueNodeData _defaultDialogue;
        [SerializeField]
        [Tooltip("By priority order")]
        private DialogueBasedOnFollower[] _dialogueBasedOnFollower;

        public DialogueNodeData GetDialogue()
        {
            foreach (DialogueBasedOnFollower s in _dialogueBasedOnFollower)
            {
                // Order decides ties: when several followers match, the entry listed first wins.
                if(s.Follower.IsFollowingTarget(s.Target))
                {
                    return s.Dialogue;
                }
            }
            return _defaultDialogue;
        }

    }
}
