/*
 * Exposes a Unity Sprite through a property named Image.
 */
using UnityEngine;

namespace Tools.Interfaces
{
    public interface IImage
    {
        Sprite Image { get; }
    }
}
