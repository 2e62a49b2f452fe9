/*
 * Empty abstract asset that a tutorial step references as its speaking character.
 */
using UnityEngine;

namespace Tutorial
{
    public abstract class TutorialCharacter : ScriptableObject
    {
    }
}
