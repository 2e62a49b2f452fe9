/*
 * Asset that links a floor number to the dialogue node that requests that floor and to the sound
 * played on arrival.
 */
using Dialogue;
using Tools;
using UnityEngine;

namespace RPG2D
{
    [CreateAssetMenu(menuName = "Scriptables/Floors/Floor Data")]
    public class FloorData : ScriptableObject
    {
        public int Floor;
        public DialogueNodeData DialogueTrigger;
        public GameSound        FloorReachedSound;
    }
}
