/*
 * DOTween helpers that animate a Light2D's intensity and point-light radii, each returning a Tween
 * the caller can ease, loop or kill. DORange runs its two radius tweens side by side in one
 * sequence. DOFlash drives a virtual time value from 0 to repeats/frequency and maps each time
 * through a raised cosine.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace RenderingTools
{
    public static class Light2DExtensions
    {
        public static Tween DOIntensity(this Light2D light, float endValue, float duration)
        {
            return DOTween.To(() => light.intensity, t => light.intensity = t, endValue, duration);
        }

        public static Tween DORange(this Light2D light, float innerTarget, float outerTarget, float duration)
        {
            var sequence = DOTween.Sequence();
            sequence.Append(DOTween.To(
                () => light.pointLightInnerRadius,
                x => light.pointLightInnerRadius = x,
                innerTarget,
                duration));

            // Join starts the outer-radius tween together with the appended inner one, so both
            // radii finish after the same duration.
            sequence.Join(DOTween.To(
                () => light.pointLightOuterRadius,
                x => light.pointLightOuterRadius = x, outerTarget, duration));

            return sequence;
        }

        public static Tween DoOuterRadius(this Light2D light, float endValue, float duration)
        {
            return DOTween.To(() => light.pointLightOuterRadius, t => light.pointLightOuterRadius = t, endValue,
                duration);
        }

        public static Tween DOFlash(this Light2D light, float frequency, float repeats, float intensity)
        {
            // Total time is the number of pulses divided by pulses per second, e.g. 3 repeats at
            // frequency 2 give 1.5 s.
            var duration = repeats / frequency;
            return DOVirtual.Float(0.0f, duration, duration, T => Flash(light, T, frequency, intensity));
        }

        private static void Flash(this Light2D light, float time, float frequency, float intensity)
        {
            // 0.5 * intensity * (1 - cos(2πft)) stays between 0 and intensity: at f = 1 it is 0 at
            // t = 0, intensity at t = 0.5 and 0 again at t = 1.
            light.intensity = 0.5f * intensity * -(Mathf.Cos(time * frequency * 2 * Mathf.PI) - 1.0f);
        }
    }
}
