/*
 * Singleton wrapper around one FadeAnimator. Fading out plays the animator forward and fading in
 * plays it in reverse, so the out and in durations are its show and hide durations.
 */
using System.Collections;
using Tools;
using UnityEngine;

namespace UITools.Animation
{
	[AssetPath("Singletons/ScreenFader")]
	public class ScreenFader : SingletonFromAsset<ScreenFader>
	{
        [SerializeField]
        private FadeAnimator _fadeAnimator;

        public float FadeOutDuration => _fadeAnimator.ShowDuration;
        public float FadeInDuration => _fadeAnimator.HideDuration;

        public void FadeIn(float overrideDuration = -1)
        {
	        _fadeAnimator.ReverseAnimate(null, 0f, overrideDuration);
        }

        public void FadeOut(float overrideDuration = -1)
        {
	        _fadeAnimator.Animate(null, 0f, overrideDuration);
        }

        /// <summary>
        /// Has to be run as a coroutine; it fades in only after the fade-out duration has passed.
        /// </summary>
        public IEnumerator FadeOutAndFadeIn()
        {
	        FadeOut();
	        yield return new WaitForSeconds(FadeOutDuration);
	        FadeIn();
        }
		
	}
}
