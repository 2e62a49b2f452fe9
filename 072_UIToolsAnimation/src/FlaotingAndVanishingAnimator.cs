/*
 * Makes an element drift upward from its local origin while its CanvasGroup fades from 1 to 0.
 * Both durations are scaled by one random multiplier per run. A run can start on enable, from
 * Trigger, or through a direct Animate call.
 */
using DG.Tweening;
using Tools;
using UnityEngine;

namespace UITools.Animation
{
	[RequireComponent(typeof(CanvasGroup))]
	public class FlaotingAndVanishingAnimator : MonoBehaviour, ITriggerable
	{
		private const float RandomizeMaxCoeff = 0.25f;
		[SerializeField] private bool _onEnable;
		[SerializeField] private float _duration = 1f;

		[Header("Fade"), SerializeField] private Ease _fadeEase = Ease.Linear;

		[Header("Translation"), SerializeField] private float _verticalSpeed = 1f;
		[SerializeField] private Ease _translationEase = Ease.Linear;
		[SerializeField, Range(0, 1)] private float _randomizationFactor = 0;
		[SerializeField] private bool _loop = false;

		/// <summary>
		/// An upper bound on a run's length: with _randomizationFactor 1 and _duration 1 it gives
		/// 1.5, while the multiplier in Animate tops out at 1.25.
		/// </summary>
		public float MaxDuration => _duration * (1 + _randomizationFactor * 2 * RandomizeMaxCoeff);

		private void OnEnable()
		{
			if (_onEnable)
				Animate();
		}

		public void Animate()
		{
			// With _randomizationFactor 0 both bounds are 1, so every run uses exactly _duration.
			var multiplier = Random.Range(1 - RandomizeMaxCoeff * _randomizationFactor, 1 + RandomizeMaxCoeff * _randomizationFactor);
			FadeAnimation(multiplier);
			TranslationAnimation(multiplier);
		}
		

		private void FadeAnimation(float multiplier)
		{
			var canvasGroup = GetComponent<CanvasGroup>();
			canvasGroup.alpha = 1;
			canvasGroup.DOFade(0, _duration * multiplier).SetEase(_fadeEase);
		}

		private void TranslationAnimation(float multiplier)
		{
			var rectTransform = GetComponent<RectTransform>();
			rectTransform.localPosition = Vector3.zero;
			// Distance uses the multiplier twice, so a longer run also travels faster: a
			// multiplier of 1.25 moves 1.5625 × speed × duration over 1.25 × duration.
			rectTransform.DOLocalMoveY(_verticalSpeed * _duration * multiplier * multiplier, _duration * multiplier).SetEase(_translationEase);
		}

		public void Trigger(GameObject source)
		{
			var wasActive = gameObject.activeInHierarchy;
			gameObject.SetActive(true);
			// With _onEnable set and the object just enabled, animating is left to OnEnable.
			if (_onEnable && !wasActive)
				return;
			Animate();
		}

		public bool HasNoEffect()
		{
			return false;
		}
	}
}
