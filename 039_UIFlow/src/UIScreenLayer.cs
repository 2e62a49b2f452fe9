using UnityEngine;

namespace UIFlow
{
    /// <summary>
    /// Only one screen on the same layer can be visible.
    /// </summary>
    [CreateAssetMenu(menuName = "Scriptables/UIFlow/Layer")]
    public class UIScreenLayer : ScriptableObject
    {
    }
}
