/*
 * Pulses a RectTransform's uniform scale between _minScale and _maxScale in an endless two-step
 * DOTween Sequence. It starts on enable unless _manualTrigger is set, in which case StartAnimation
 * has to be called. With _cancelOnPress set, pointer press or hover pauses the pulse. Pointer up,
 * once the pointer is no longer hovering, or pointer exit restarts it from the beginning.
 * Disabling kills the sequence.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UITools.Animation
{
	[RequireComponent(typeof(RectTransform))]
	public class ContinuousScaleAnimator : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler,
	                                       IPointerExitHandler
	{
		[SerializeField] private float _cycleDurationSec = 1.2f;
		[SerializeField] private float _minScale = 0.92f;
		[SerializeField] private float _maxScale = 1.08f;
		[SerializeField] private Ease _ease = Ease.InOutSine;
		[SerializeField] private bool _manualTrigger;
		[SerializeField] private float _delaySec;
		[SerializeField] private bool _cancelOnPress = true;

		private RectTransform _rectTransform;
		private Sequence _animationSequence;
		private bool _isPressing;
		private bool _isHover;

		private void Awake()
		{
			_rectTransform = GetComponent<RectTransform>();
		}

		private void OnEnable()
		{
			if (_manualTrigger)
				return;
			StartAnimation();
		}
		
		private void OnDisable()
		{
			StopAnimation();
		}

		public void StartAnimation()
		{
			StopAnimation();
			StartAnimationSequence();
		}

		private void StartAnimationSequence()
		{
			StopAnimation();

			_animationSequence = DOTween.Sequence();
			_animationSequence.Append(
				_rectTransform.DOScale(Vector3.one * _maxScale, _cycleDurationSec)
				              .From(Vector3.one * _minScale, true)
				              .SetEase(_ease)
			);
			_animationSequence.Append(
				_rectTransform.DOScale(Vector3.one * _minScale, _cycleDurationSec).SetEase(_ease)
			);
			_animationSequence.SetLoops(-1);
			// With the second argument false, the delay runs once before the sequence starts
			// rather than before every loop.
			_animationSequence.SetDelay(_delaySec, false);
		}

		private void PauseAnimation()
		{
			_animationSequence?.Pause();
		}

		private void ResumeAnimation()
		{
			if (_animationSequence != null)
			{
				// Restart replays from the start, so the scale snaps back to the minimum instead
				// of continuing from where it paused.
				_animationSequence.Restart();
				return;
			}
			StartAnimation();
		}

		public void StopAnimation()
		{
			_animationSequence?.Kill(false);
		}
		
		public void OnPointerDown(PointerEventData eventData)
		{
			_isPressing = true;
			if (_cancelOnPress)
				PauseAnimation();
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			if (_cancelOnPress && !_isHover)
				ResumeAnimation();
			_isPressing = false;
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			_isHover = true;
			if (_cancelOnPress)
				PauseAnimation();
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			_isHover = false;
			if (_cancelOnPress && !_isHover)
				ResumeAnimation();
		}
	}
}
