/*
 * Holds NPC data in a reactive property that listeners subscribe to.
 */
using Tools;
using Tools2D.Skin;
using UniRx;
using UnityEngine;

namespace Tools2D.NPC
{
    public class NPCReactiveDataContainer : ReactivePropertyDataContainer<NPCData>
    {
    }
}
