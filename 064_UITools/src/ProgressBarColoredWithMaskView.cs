/*
 * Shows progress by clipping a RectMask2D from its right edge and, when both a fill image and a
 * ColorGradient are set, tinting the fill from the gradient. Setup runs lazily on the first
 * SetValue call.
 */
using Tools;
using Tools.Interfaces;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace UITools
{
    public class ProgressBarColoredWithMaskView : MonoBehaviour, IProgressBar
    {
        [SerializeField] private RectMask2D _mask;

        [Header("Optional")] [SerializeField] private Image _fillImage;
        [SerializeField] private ColorGradient _colorGradient;

        private Gradient _gradient;

        private bool _init;

        RectTransform _rect;

        private void Init()
        {
            _rect = _mask.GetComponent<RectTransform>();
            if(_colorGradient != null)
                _gradient = _colorGradient.GetGradient();
            _init = true;
        }
        
        public void SetValue(float prc)
        {
            if (!_init)
                Init();

            // prc is a 0..1 fraction, and the padding's z component is the right edge. With a
            // 200-wide mask and prc 0.25, 150 units are clipped from the right and the gradient is
            // sampled at 0.75.
            var padLeft = _rect.rect.width * (1 - prc);
            _mask.padding = new Vector4(0, 0, padLeft, 0);

            if (_fillImage != null && _colorGradient != null)
            {
                _fillImage.color = _gradient.Evaluate(1 - prc);
            }
        }
    }
}
