/*
 * Keeps this GameObject's active state equal to the lights-enabled option, applying the current
 * value immediately and following later changes.
 */
using UniRx;
using UnityEngine;

namespace RenderingTools
{
    public class ObjectRelativeToLightOption : MonoBehaviour
    {
        private void Start()
        {
            // The subscription is tied to the GameObject's destruction, not deactivation, so a
            // hidden object still reappears when lights are turned back on.
            LightOptions.Instance.LightsEnabled.Property.Subscribe(OnLightEnabled).AddTo(gameObject);
        }

        private void OnLightEnabled(bool enable)
        {
            gameObject.SetActive(enable);
        }
    }
}
