/*
 * Slides one RectTransform horizontally as a screen transition, owned by a singleton loaded from
 * an asset. FadeIn moves it from x 0 to x -2400 and deactivates it when done. FadeOut moves it
 * from -2400 back to 0 and leaves it active until Hide is called.
 */
using DG.Tweening;
using Tools;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace UITools.Animation
{
    [AssetPath("Singletons/ScreenTransitionAnimator")]
    public class ScreenTransitionAnimator : SingletonFromAsset<ScreenTransitionAnimator>
    {
        const int StartPositionFadeInX = 0;
        const int FinalPositionFadeInX = -2400;
        
        [SerializeField] float _duration = 1;
        [SerializeField] Ease _ease;
        [SerializeField] RectTransform _object;

        public float Duration => _duration;

        public void FadeIn()
        {
            // The start position is set before each tween, so every call begins from the same
            // place whatever state a previous call left.
            _object.anchoredPosition = new Vector3(StartPositionFadeInX, 0, 0);
            _object.gameObject.SetActive(true);
            _object.DOAnchorPosX(FinalPositionFadeInX, _duration)
                    .SetEase(_ease)
                    .OnComplete(() => Hide());
                    
        }

        public void FadeOut()
        {
            _object.anchoredPosition = new Vector3(FinalPositionFadeInX, 0, 0);
            _object.gameObject.SetActive(true);
            _object.DOAnchorPosX(StartPositionFadeInX, _duration)
                    .SetEase(_ease);
        }

        public void Hide()
        {
            _object.gameObject.SetActive(false);
        }
    }
}
