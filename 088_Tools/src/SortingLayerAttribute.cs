/*
 * Marker attribute for fields that carries no data of its own.
 */
using UnityEngine;

namespace Tools
{
    public class SortingLayerAttribute : PropertyAttribute
    {
    }
}
