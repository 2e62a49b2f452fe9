/*
 * Empty asset whose instances act as NPC type values set in NPC data.
 */
using System;
using Tools;
using UnityEngine;

namespace Tools2D.NPC
{
    [CreateAssetMenu(menuName = "Scriptables/NPC/Type")]
    public class NPCType : ScriptableObject
    {

    }
}
