/*
 * Reactive data container holding a single skin element.
 */
using Tools;
using UnityEngine;

namespace Tools2D.Skin
{
    public class SkinElementDataContainer : ReactivePropertyDataContainer<SkinElementData>
    {
    }
}
