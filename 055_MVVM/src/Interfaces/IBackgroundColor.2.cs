/*
 * Model contract exposing one Color, which BackgroundColorView uses to tint a Graphic.
 */
using UnityEngine;

namespace MVVM.Interfaces
{
    public interface IBackgroundColor
    {
        Color BackgroundColor { get; }
    }
}
