/*
 * Asset type with no data; each instance created from the asset menu is a distinct object.
 */
using UnityEngine;

namespace InputSystemTools.VirtualKeyboards
{
    [CreateAssetMenu(menuName = "Scriptables/VirtualKeyboard/Keyboard Mode")]
    public class KeyboardMode : ScriptableObject
    {
    }
}
