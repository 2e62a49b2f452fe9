/*
 * Quest objective asset, marked obsolete, whose description suffix is only a white sprite named
 * "Word_Page" appended to an empty string.
 */
using Quests;
using UnityEngine;
using TextTools;

[CreateAssetMenu(menuName = "Scriptables/Custom Objectives/Complete Lesson")]
[System.Obsolete]
public class CompleteLessonObjective : QuestObjective
{
    protected override string GetDescriptionSuffix()
    {
        return "".AppendSprite("Word_Page", Color.white);
    }
}
