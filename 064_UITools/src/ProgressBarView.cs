/*
 * Sets the sibling Image's fillAmount as progress, optionally tweening it over 0.4 s with an
 * in-out cubic ease.
 */
using DG.Tweening;
using Tools.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace UITools
{
    [RequireComponent(typeof(Image))]
    public class ProgressBarView : MonoBehaviour, IProgressBar
    {
        private const float AnimationDurationSec = 0.4f;
        private const Ease AnimationEase = Ease.InOutCubic;

        [SerializeField] private bool _withAnimation;
        private Image _image;

        private Image GetImage()
        {
            if (_image == null)
                _image = GetComponent<Image>();
            return _image;
        }

        public void SetValue(float value)
        {
            // Stops any tween a previous call tagged via SetTarget. Values of zero or below then
            // skip the animation and are set directly.
            DOTween.Kill(this);
            if (_withAnimation && value > 0)
            {
                GetImage().DOFillAmount(value, AnimationDurationSec).SetEase(AnimationEase).SetTarget(this);
            }
            else
                GetImage().fillAmount = value;
        }
    }
}
