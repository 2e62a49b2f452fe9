/*
 * Pulses a Light2D's intensity and outer radius between serialized minimum and maximum values for
 * as long as the component is enabled. OnEnable snaps each property to its minimum and starts an
 * endless yoyo tween toward the maximum, and OnDisable kills both tweens. A property whose minimum
 * and maximum are almost equal is left alone and gets no tween.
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
        /// <summary>
        /// Length of one leg of the yoyo, so a full min-to-max-to-min cycle takes twice this value;
        /// 1 second gives a 2 second cycle.
        /// </summary>
        [SerializeField]
        private float _oscillationPeriodSec = 1.0f;

        [SerializeField]
        private Ease _ease;

        [Header("Intensity")]
        [SerializeField]
        private float _maxIntensity = 1.0f;

        [SerializeField]
        private float _minIntensity = 0.0f;

        [Header("Radius")]
        [SerializeField]
        private float _maxRadius = 1.0f;

        [SerializeField]
        private float _minRadius = 0.0f;

        private Light2D _light;

        private Tween _intensityTween;
        private Tween _radiusTween;

        private void Awake()
        {
            // Unity runs Awake before the first OnEnable, so the light is cached before any tween
            // needs it.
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
            if (!IsImpactingIntensity())
            {
                return;
            }

            // Starting from the minimum keeps each cycle within the min–max range, whatever value
            // the light had before.
            _light.intensity = _minIntensity;
            _intensityTween = _light.DOIntensity(_maxIntensity, _oscillationPeriodSec).SetEase(_ease).SetLoops(-1, LoopType.Yoyo);
        }

        private void StartRadiusAnimation()
        {
            if (!IsImpactingRadius())
            {
                return;
            }

            _light.pointLightOuterRadius = _minRadius;
            _radiusTween = _light.DoOuterRadius(_maxRadius, _oscillationPeriodSec).SetEase(_ease).SetLoops(-1, LoopType.Yoyo);
        }

        private void StopAnimation(in Tween tween)
        {
            // The null check covers tweens that were never started because min and max were almost
            // equal.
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
