/*
 * A tutorial character asset that ties a tutorial speaker to NPC data.
 */
using Tools2D.NPC;
using Tutorial;
using UnityEngine;

[CreateAssetMenu(menuName = "Scriptables/Tutorial/NPC Character")]
public class NPCTutorialCharacter : TutorialCharacter
{
    [SerializeField]
    private NPCData _npc;
    public NPCData Npc => _npc;
}
