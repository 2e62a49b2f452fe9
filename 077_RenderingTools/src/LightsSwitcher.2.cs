/*
 * Applies the lights-enabled option to the scene by enabling or disabling every Light2D found and
 * switching every LightReceiverMaterialSwitcher to its matching material. Start subscribes to
 * later changes, then applies the current value once itself.
 */
using Tools;
using UniRx;
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace RenderingTools
{
    public class LightsSwitcher : MonoBehaviour
    {
        private void Start()
        {
            // Skipping the current value avoids a duplicate call, because Init applies it next;
            // AddTo ends the subscription when this object is destroyed.
            LightOptions.Instance.LightsEnabled.Property.SkipLatestValueOnSubscribe().Subscribe(OnLightOptionsChanged).AddTo(gameObject);

            Init();
        }

        private void Init()
        {
            ToggleLights(LightOptions.Instance.LightsEnabled.Value, true);
        }

        private void OnLightOptionsChanged(bool on)
        {
            ToggleLights(on, false);
        }

        private void ToggleLights(bool on, bool isInit)
        {
            // At startup with lights on, the scene is left as authored and nothing is toggled.
            if (on && isInit)
            {
                return;
            }

            var lights = FindObjectsOfType<Light2D>();
            if (lights.IsNullOrEmpty())
            {
                // With no Light2D in the scene, the switcher destroys its own GameObject, which
                // also disposes the subscription.
                Destroy(gameObject);
                return;
            }

            var receivers = FindObjectsOfType<LightReceiverMaterialSwitcher>();

            foreach (var light in lights)
            {
                light.enabled = on;
            }

            foreach (var receiver in receivers)
            {
                receiver.Toogle(on);
            }
        }
    }
}
