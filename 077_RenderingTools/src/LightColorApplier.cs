/*
 * Copies the serialized GameColor to the sibling Light2D once in Awake, so later edits need
 * RefreshColor.
 */
using Tools;
using UnityEngine;
using UnityEngine.Rendering.Universal;

namespace RenderingTools
{
	[RequireComponent(typeof(Light2D))]
	internal sealed class LightColorApplier : MonoBehaviour
	{
		[SerializeField]
		private GameColor _color;

		private void Awake()
		{
			RefreshColor();
		}

		private void RefreshColor()
		{
			var light = GetComponent<Light2D>();
			light.color = _color.Color;
		}
	}
}
