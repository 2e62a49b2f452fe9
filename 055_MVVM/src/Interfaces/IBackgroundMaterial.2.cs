/*
 * Model contract exposing one Material, which BackgroundMaterialView assigns to a Graphic.
 */
using UnityEngine;

namespace MVVM.Interfaces

{
    public interface IBackgroundMaterial
    {
        Material BackgroundMaterial { get; }
    }
}
