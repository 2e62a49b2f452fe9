/*
 * Swaps a renderer between a lit and an unlit material so objects look right whether 2D lights are
 * on or off.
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
            var renderer = GetComponent<Renderer>();
            // True selects the lit material and false the unlit one.
            renderer.material = on ? _litMaterial : _unlitMaterial;
        }
    }
}
