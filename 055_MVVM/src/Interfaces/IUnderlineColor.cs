/*
 * Supplies the color that UnderlineColorView paints onto a Graphic.
 */
using UnityEngine;

namespace MVVM.Interfaces
{
  public interface IUnderlineColor
  {
    Color UnderlineColor { get; }
  }
}
