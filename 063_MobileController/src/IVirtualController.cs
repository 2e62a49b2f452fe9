/*
 * Exposes, as an observable flag, whether a virtual controller is being touched.
 */
using UniRx;

namespace MobileController
{
    public interface IVirtualController
    {
        IReadOnlyReactiveProperty<bool> IsActive { get; }
    }
}
