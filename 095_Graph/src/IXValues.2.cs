/*
 * Contract exposing a read-only reactive X value whose type parameter is covariant.
 */
using UniRx;
using UnityEngine;

namespace Graph
{
    public interface IXValues<out TX>
    {
        public IReadOnlyReactiveProperty<TX> X { get; }

    }
}
