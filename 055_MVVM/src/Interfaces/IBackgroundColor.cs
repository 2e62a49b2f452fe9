/*
 * Exposes the color that BackgroundColorView paints onto a Graphic.
 */
using UnityEngine;

namespace MVVM.Interfaces
{
  public interface IBackgroundColor
  {
    Color BackgroundColor { get; }
  }
}
