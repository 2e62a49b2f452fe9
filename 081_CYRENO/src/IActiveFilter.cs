/*
 * Reactive flag telling whether any filter is currently active.
 */
using UniRx;

public interface IActiveFilter
{
    IReadOnlyReactiveProperty<bool> HasAnyFilterActive { get; }
}
