/*
 * Picks the dialogue node whose reference transform is closest to this object.
 */
using System;
using System.Linq;
using Dialogue;
using UnityEngine;

namespace Dialogue
{
    public class DialogueBasedOnPositionSelector : MonoBehaviour, IDialogueSelector
    {
        [Serializable]
        public class DialogueBasedOnPosition
        {
            public Transform Position;
            public DialogueNodeData Dialogue;
        }

        [SerializeField] [Tooltip("By priority order")]
        private DialogueBasedOnPosition[] _dialoguesBasedOnPosition = default;

        public DialogueNodeData GetDialogue()
        {
            // OrderBy is a stable sort, so equal distances keep array order, which is the priority
            // order. An empty array makes First throw.
            return _dialoguesBasedOnPosition.OrderBy(d => Vector3.Distance(transform.position, d.Position.position)).First().Dialogue;
        }
    }
}
