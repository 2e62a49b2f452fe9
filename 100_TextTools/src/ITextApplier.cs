/*
 * Exposes the applied text as a read-only reactive property for observers.
 */
using UniRx;

namespace TextTools
{
    public interface ITextApplier
    {
        IReadOnlyReactiveProperty<string> TextProperty { get; }
    }
}
