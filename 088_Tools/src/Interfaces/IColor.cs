/*
 * Exposes a Unity Color value as a read-only property.
 */
using UnityEngine;

namespace Tools.Interfaces
{
    public interface IColor
    {
        Color Color { get; }
    }
}
