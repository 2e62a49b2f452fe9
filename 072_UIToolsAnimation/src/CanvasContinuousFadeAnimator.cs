/*
 * Pulses a CanvasGroup's alpha between 0 and 1 forever with a yoyo DOTween loop. The loop starts
 * either on enable, after a delay, or from StartAnimationIfNeeded. _isRunning stops a second start
 * from stacking tweens, and disabling kills the tween and clears the flag so the next start builds
 * a fresh one.
 */
using DG.Tweening;
using UnityEngine;

namespace UITools.Animation
{
	[RequireComponent(typeof(CanvasGroup))]
	public class CanvasContinuousFadeAnimator : MonoBehaviour
	{
		[SerializeField] private float _cycleDurationSec = 1f;
		[SerializeField] private Ease _ease = Ease.InOutSine;
		[SerializeField, Tooltip("Will trigger automatically on Enable")]
		private bool _automaticTrigger;
		[SerializeField]
		private float _autoStartDelaySec;
		
        private CanvasGroup _canvasGroup;
        private Tween _tween;
        private bool _isRunning;
		

		private void Awake()
		{
			_canvasGroup = GetComponent<CanvasGroup>();
		}

		private void OnEnable()
		{
			if (!_automaticTrigger)
				return;
			
			if (_tween != null)
			{
				_tween.Restart();
				return;
			}
			ContinuousFadeAnimation(_autoStartDelaySec);
		}

		public void StartAnimationIfNeeded()
		{
			ContinuousFadeAnimation();
		}

		private void ContinuousFadeAnimation(float delay = 0f)
		{
			if (_isRunning)
				return;
			_canvasGroup.alpha = 0f;
			_isRunning = true;
			// Loops of -1 repeat without end; each yoyo half-cycle is one fade up or down lasting
			// _cycleDurationSec.
			_tween =
				_canvasGroup.DOFade(1, _cycleDurationSec)
				            .SetEase(_ease)
				            .SetLoops(-1, LoopType.Yoyo)
				            .SetDelay(delay);
		}

		public void StopAnimation()
        {
	        // Killing without completing leaves alpha wherever the pulse stopped; ResetAlphaToOne
	        // can restore full opacity.
	        _tween?.Kill(false);
	        _tween = null;
	        _isRunning = false;
        }

		public void ResetAlphaToOne()
		{
			_canvasGroup.alpha = 1;
		}
		
		private void OnDisable()
		{
			StopAnimation();
		}
	}
}
