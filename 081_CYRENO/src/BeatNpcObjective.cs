/*
 * Quest objective asset, marked obsolete, whose description suffix is only a white sprite named
 * "Star" appended to an empty string.
 */
using Quests;
using UnityEngine;
using TextTools;

[CreateAssetMenu(menuName = "Scriptables/Custom Objectives/Beat NPC")]
[System.Obsolete]
public class BeatNpcObjective : QuestObjective
{
    protected override string GetDescriptionSuffix()
    {
        return "".AppendSprite("Star", Color.white);
    }
}
