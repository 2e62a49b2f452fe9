/*
 * Contract exposing a read-only reactive Y value held as a double.
 */
using UniRx;
using UnityEngine;

namespace Graph
{
    public interface IYValues
    {
        public IReadOnlyReactiveProperty<double> Y { get; }
    }
}
