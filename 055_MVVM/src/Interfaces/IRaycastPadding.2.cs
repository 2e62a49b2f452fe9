/*
 * Model contract exposing the Vector4 that RaycastPaddingView copies into an Image.
 */
using UnityEngine;

namespace MVVM.Interfaces
{
    public interface IRaycastPadding
    {
        Vector4 RaycastPadding { get; }
    }
}
