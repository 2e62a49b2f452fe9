/*
 * Component holding an NPCData asset through the generic container, adding no behaviour.
 */
using Tools;
using Tools2D.Skin;
using UnityEngine;

namespace Tools2D.NPC
{
    public class NPCDataContainer : ScriptableDataContainer<NPCData>
    {
    }
}
