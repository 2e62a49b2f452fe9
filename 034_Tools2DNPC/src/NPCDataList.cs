/*
 * Asset holding the array of NPCData that random NPC pickers draw from.
 */
using Tools;
using Tools2D.Skin;
using UnityEngine;

namespace Tools2D.NPC
{
    [CreateAssetMenu(menuName = "Scriptables/NPC/NPC List")]
    public class NPCDataList : Tools.StaticDataHolder<NPCData[]>
    {

    }
}
