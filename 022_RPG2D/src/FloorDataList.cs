/*
 * Holds the floor assets and finds the floor whose DialogueTrigger is the given node. It returns
 * the first match, or null when no floor uses that node.
 */
using System.Linq;
using Dialogue;
using Tools;
using UnityEngine;

namespace RPG2D
{
    [CreateAssetMenu(menuName = ("Scriptables/Floors/Floor Data List"))]
    public class FloorDataList : StaticDataHolder<FloorData[]>
    {
        public FloorData GetFloorFromDialogueTrigger(DialogueNodeData trigger)
        {
            return Value.FirstOrDefault(d => d.DialogueTrigger == trigger);
        }

        
    }
}
