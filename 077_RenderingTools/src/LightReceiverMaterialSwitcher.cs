/*
 * Swaps the renderer between a lit and an unlit material. LightsSwitcher calls Toogle with the
 * global lights flag.
 */
using UnityEngine;

namespace RenderingTools
{
	[RequireComponent(typeof(Renderer))]
	public class LightReceiverMaterialSwitcher : MonoBehaviour
	{
		[SerializeField]
		private Material _unlitMaterial;

		[SerializeField]
		private Material _litMaterial;

		public void Toogle(bool on)
		{
			GetComponent<Renderer>().material = on ? _litMaterial : _unlitMaterial;
		}
	}
}
