/*
 * Model contract exposing the Color that TextColorView applies to a Graphic.
 */
using UnityEngine;

namespace MVVM.Interfaces
{
    public interface ITextColor
    {
        Color TextColor { get; }
    }
}
