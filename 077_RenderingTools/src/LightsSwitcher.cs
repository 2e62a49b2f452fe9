/*
 * Applies the lights-enabled option to every active Light2D and LightReceiverMaterialSwitcher in
 * the scene. The subscription skips the current value so that Init handles it once at Start. An
 * enabled value at Start is ignored because lights are already on.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using Tools;

namespace RenderingTools
{
	public class LightsSwitcher : MonoBehaviour
	{
		private void Start()
		{
			LightOptions.Instance.LightsEnabled.Property.SkipLatestValueOnSubscribe().Subscribe(OnLightOptionsChanged)
			           .AddTo(gameObject);

			Init();
		}

		private void Init()
		{
			var activeOnStart = LightOptions.Instance.LightsEnabled.Value;
			ToggleLights(activeOnStart, true);
		}
		
		private void OnLightOptionsChanged(bool on)
		{
			ToggleLights(on, false);
		}

		private void ToggleLights(bool on, bool isInit)
		{
			if(on && isInit) //Since lights are enabled by default, no need to toggle them on
				return;

			// The lists are fetched fresh on every call, so lights spawned since the last toggle
			// are included.
			var lights = FindObjectsOfType<Light2D>();
			if(lights.IsNullOrEmpty())
			{
				// With no lights left, the switcher removes itself, and its AddTo-bound
				// subscription ends with it.
				Destroy(gameObject);
				return;
			}

			var lightMaterials = FindObjectsOfType<LightReceiverMaterialSwitcher>();
			
			foreach(var light in lights)
			{
				light.enabled = on;
			}

			foreach(var lightMaterial in lightMaterials)
			{
				lightMaterial.Toogle(on);
			}
		}
	}
}
