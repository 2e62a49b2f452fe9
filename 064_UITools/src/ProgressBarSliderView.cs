/*
 * Moves the sibling Slider to a progress value, tweening over 0.4 s with DOTween when
 * _withAnimation is set.
 */
using DG.Tweening;
using Tools.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace UITools
{
    [RequireComponent(typeof(Slider))]
    public class ProgressBarSliderView : MonoBehaviour, IProgressBar
    {
        private const float AnimationDurationSec = 0.4f;
        private const Ease AnimationEase = Ease.InOutCubic;
        
        [SerializeField] private bool _withAnimation;
        private Slider _slider;

        private void Awake()
        {
            _slider = GetComponent<Slider>();
        }

        public void SetValue(float prc)
        {
            // Kills any tween tagged with this component, so a quick second call never competes
            // with an earlier one; SetTarget below tags the new tween.
            DOTween.Kill(this);
            // Zero or negative values snap at once even when animation is on, so a reset to empty
            // is instant.
            if (_withAnimation && prc > 0)
            {
                DOTween.To(() => _slider.value, 
                    x =>  _slider.value = x,
                    prc, 
                    AnimationDurationSec)
                    .SetEase(AnimationEase)
                    .SetTarget(this);
            }
            else
                _slider.value = prc;
        }
    }
}
