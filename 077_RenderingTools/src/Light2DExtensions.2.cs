/*
 * Extension methods that build DOTween tweens driving a Light2D's intensity and point-light radii
 * through getter/setter lambdas, so each tween reads and writes the live light every update.
 * DOFlash pulses intensity repeatedly by feeding a virtual float tween into the private Flash
 * helper, which turns elapsed time into a cosine-shaped brightness.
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
            var s = DOTween.Sequence();
            // Append then Join starts both radius tweens together, so inner and outer radii change
            // in parallel over the same duration.
            s.Append(DOTween.To(() => light.pointLightInnerRadius, x => light.pointLightInnerRadius = x, innerTarget, duration));
            s.Join(DOTween.To(() => light.pointLightOuterRadius, x => light.pointLightOuterRadius = x, outerTarget, duration));
            return s;
        }

        public static Tween DoOuterRadius(this Light2D light, float endValue, float duration)
        {
            return DOTween.To(() => light.pointLightOuterRadius, t => light.pointLightOuterRadius = t, endValue, duration);
        }

        public static Tween DOFlash(this Light2D light, float frequency, float repeats, float intensity)
        {
            // Total time covers all pulses: frequency 2 with repeats 3 gives 1.5 seconds.
            var duration = repeats / frequency;
            return DOVirtual.Float(0, duration, duration, T => Flash(light, T, frequency, intensity));
        }

        private static void Flash(this Light2D light, float time, float frequency, float intensity)
        {
            // Brightness is 0.5·intensity·(1 − cos(2πft)), ranging 0 to intensity: it is 0 at t=0
            // and peaks at t=1/(2f), for example 0.25 s when frequency is 2.
            light.intensity = (0.5f * intensity) * -(Mathf.Cos(time * frequency * 2 * Mathf.PI) - 1);
        }
    }
}
