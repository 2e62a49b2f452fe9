/*
 * Mirrors the lights-enabled option onto this GameObject's active state, including the value
 * current at Start. The subscription is disposed only on destroy, so it still reactivates the
 * object.
 */
using System;
using UnityEngine;
using UniRx;

namespace RenderingTools
{
    public class ObjectRelativeToLightOption : MonoBehaviour
    {
        private void Start()
        {
            LightOptions.Instance.LightsEnabled.Property.Subscribe(OnLightEnabled).AddTo(gameObject);
        }

        private void OnLightEnabled(bool enable)
        {
            gameObject.SetActive(enable);
        }
    }
}
