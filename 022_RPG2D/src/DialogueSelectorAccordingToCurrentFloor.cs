/*
 * Returns the dialogue mapped to the floor value currently held in the IntReactiveVariable. The
 * value is read at call time, and the first entry with an equal Floor is used; floors without an
 * entry get the default dialogue.
 */
using Dialogue;
using System.Linq;
using Tools;
using UnityEngine;

namespace RPG2D
{
    internal sealed class DialogueSelectorAccordingToCurrentFloor : MonoBehaviour, IDialogueSelector
    {
        [System.Serializable]
        private class FloorAndDialogue
        {
            public int Floor;
            public DialogueNodeData Dialogue;
        }

        [SerializeField]
        private DialogueNodeData    _defaultDialogue;
        [SerializeField]
        private FloorAndDialogue[] _dialogues;
        [SerializeField]
        private IntReactiveVariable _currentFloor;

        public DialogueNodeData GetDialogue()
        {
            int floor = _currentFloor.Value;
            // If two entries share a floor number, only the first listed is ever returned.
            FloorAndDialogue f = _dialogues.FirstOrDefault(d => d.Floor == floor);
            if(f == null)
            {
                return _defaultDialogue;
            }

            return f.Dialogue;
        }
    }
}
