/*
 * Asset that tags navigation targets with a shared layer. It carries a restricted access direction
 * and flags for the directions the layer's elements prefer among themselves; it holds only data.
 */
using UnityEngine;

namespace InputSystemTools
{
    [CreateAssetMenu(menuName = "Scriptables/Input System/UINavigationLayer")]
    public class UINavigationLayer : ScriptableObject
    {
        public Vector2 RestrictedAccessDirection => _restrictedAccessDirection;
        public bool VerticalLayer => _verticalLayer;
        public bool HorizontalLayer => _horizontalLayer;

        [SerializeField] private Vector2 _restrictedAccessDirection;

        [Header("Prefered directions: for elements of same layer")]
        [SerializeField] private bool _verticalLayer;
        [SerializeField] private bool _horizontalLayer;
    }
}
