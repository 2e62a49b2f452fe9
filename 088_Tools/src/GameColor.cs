/*
 * Color asset that returns its color-blind alternative when that alternative is enabled and the
 * accessibility color-blind option is on, and its normal color otherwise.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Tools
{
    [CreateAssetMenu(menuName = "Scriptables/Color")]
    public class GameColor : ScriptableObject
    {
        [SerializeField]
        private Color _color;
        
        [SerializeField]
        private Optional<Color> _colorBlind;
        
        public Color Color => _colorBlind.Enabled && AccessibilityOptions.Instance.ColorBlind.Value ? _colorBlind.Value : _color;
    }
}
