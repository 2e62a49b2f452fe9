/*
 * Supplies the color that TextColorView paints onto a Graphic.
 */
using UnityEngine;

namespace MVVM.Interfaces
{
  public interface ITextColor
  {
    Color TextColor { get; }
  }
}
