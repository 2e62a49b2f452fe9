/*
 * Selects a dialogue by distance: each entry pairs a Transform with a node, and the entry nearest
 * to this object wins.
 */
using System;
using System.Linq;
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
        private DialogueBasedOnPosition[] _dialoguesBasedOnPosition; 
        
        /// <summary>
        /// OrderBy is a stable sort, so entries at equal distance keep their array order and the
        /// earlier, higher-priority one is chosen.
        /// </summary>
        public DialogueNodeData GetDialogue()
        {
            return _dialoguesBasedOnPosition.OrderBy(
                d => Vector3.Distance(transform.position, d.Position.position)).First().Dialogue;
        }
    }
}
