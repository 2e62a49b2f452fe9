using UnityEngine;

namespace InputSystemTools.VirtualKeyboards
{
    /// <summary>
    /// An empty asset type. Each asset instance identifies one keyboard mode.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/VirtualKeyboard/Keyboard Mode")]
    public class KeyboardMode : ScriptableObject
    {
    }
}
