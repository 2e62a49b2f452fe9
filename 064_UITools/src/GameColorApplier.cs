/*
 * Colours the sibling graphic from a serialized GameColor. It applies the colour in Awake, which
 * under ExecuteAlways also runs in the editor. The OverrideColor overloads replace the colour
 * until ApplyDefaultColor restores the default.
 */
using Tools;
using UnityEngine;
using UnityEngine.UI;

namespace UITools
{
    [RequireComponent(typeof(MaskableGraphic))]
    [ExecuteAlways]
    public class GameColorApplier : MonoBehaviour
    {
        [SerializeField] private GameColor _color;
        private MaskableGraphic _graphic;

        private MaskableGraphic Graphic
        {
            get
            {
                // Unity's null check also catches a destroyed component, and the lazy lookup lets
                // calls made before Awake still reach the graphic.
                if (_graphic == null)
                    _graphic = GetComponent<MaskableGraphic>();
                return _graphic;
            }
        }

        void Awake()
        {
            ApplyDefaultColor();
        }

        public void OverrideColor(Color color)
        {
            Graphic.color = color;
        }
        
        public void OverrideColor(GameColor color)
        {
            OverrideColor(color.Color);
        }
        
        public void OverrideColor(GameColor color, float alpha)
        {
            OverrideColor(color.Color.ChangeAlpha(alpha));
        }

        public void ApplyDefaultColor()
        {
            // With no default assigned, the graphic keeps whatever colour it already has.
            if (_color == null)
                return;
            
            OverrideColor(_color.Color);
        }
        
        public void ApplyDefaultColor(float alpha)
        {
            OverrideColor(_color, alpha);
        }
    }
}
