/*
 * Supplies the Image raycast padding that RaycastPaddingView applies.
 */
using UnityEngine;

namespace MVVM.Interfaces
{
  public interface IRaycastPadding
  {
    Vector4 RaycastPadding { get; }
  }
}
