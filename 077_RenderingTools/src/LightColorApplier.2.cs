/*
 * Sets the attached Light2D's color once in Awake from the serialized GameColor; later edits to
 * that field are not reapplied.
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
