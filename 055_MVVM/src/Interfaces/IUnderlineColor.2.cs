/*
 * Model contract exposing the Color that UnderlineColorView applies to a Graphic.
 */
using UnityEngine;

namespace MVVM.Interfaces
{
    public interface IUnderlineColor
    {
        Color UnderlineColor { get; }
    }
}
