/*
 * Exposes whether a virtual controller is currently being touched.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UniRx;

namespace MobileController
{
    public interface IVirtualController
    {
        IReadOnlyReactiveProperty<bool> IsActive { get; }
    }
}
