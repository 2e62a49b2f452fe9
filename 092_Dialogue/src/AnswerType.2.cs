/*
 * Declares an empty ScriptableObject asset that can be created from the editor asset menu.
 */
using UnityEngine;

namespace Dialogue
{
    [CreateAssetMenu(menuName = "Scriptables/Dialogues/Answer Type")]
    public class AnswerType : ScriptableObject
    {
    }
}
