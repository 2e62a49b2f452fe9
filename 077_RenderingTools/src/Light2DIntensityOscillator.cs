/*
 * Keeps the sibling Light2D pulsing between min and max intensity and outer radius while enabled.
 * Awake caches the light before OnEnable starts the tweens, and OnDisable kills them. An axis
 * whose min and max are almost equal gets no tween.
 */
using DG.Tweening;
using Tools;
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace RenderingTools
{
	[RequireComponent(typeof(Light2D))]
	internal sealed class Light2DIntensityOscillator : MonoBehaviour
	{
		[SerializeField]
		private float _oscillationPeriodSec = 1f;

		[SerializeField]
		private Ease _ease;

		[Header("Intensity")]

		[SerializeField]
		private float _minIntensity;

		[SerializeField]
		private float _maxIntensity = 1f;

		[Header("Radius")]

		[SerializeField]
		private float _minRadius;

		[SerializeField]
		private float _maxRadius = 1f;

		private Light2D _light;
		private Tween _intensityTween;
		private Tween _radiusTween;

		private void Awake()
		{
			_light = GetComponent<Light2D>();
		}

		private void OnEnable()
		{
			StartIntensityAnimation();
			StartRadiusAnimation();
		}
		
		private void OnDisable()
		{
			StopAnimation(_intensityTween);
			StopAnimation(_radiusTween);
		}

		private void StartIntensityAnimation()
		{
			if(!IsImpactingIntensity())
				return;

			// Snapping to the minimum first makes the tween run from min to max instead of from
			// whatever value the light had.
			_light.intensity = _minIntensity;
			// An endless yoyo loop goes min to max and back, so one full cycle takes twice the
			// period: 2 s for a 1 s period.
			_intensityTween = _light.DOIntensity(_maxIntensity, _oscillationPeriodSec).SetEase(_ease).SetLoops(-1, LoopType.Yoyo);
		}

		private void StartRadiusAnimation()
		{
			if(!IsImpactingRadius())
				return;

			_light.pointLightOuterRadius = _minRadius;
			_radiusTween = _light.DoOuterRadius(_maxRadius, _oscillationPeriodSec).SetEase(_ease).SetLoops(-1, LoopType.Yoyo);
		}

		private void StopAnimation(Tween tween)
		{
			// The null check covers an axis that was skipped and never got a tween.
			tween?.Kill();
		}

		private bool IsImpactingRadius()
		{
			return !_minRadius.IsAlmostEqualTo(_maxRadius);
		}

		private bool IsImpactingIntensity()
		{
			return !_minIntensity.IsAlmostEqualTo(_maxIntensity);
		}
	}
}
