/*
 * Horizontal-line series holding one y value, returned as a new one-element array on each read.
 */
using UnityEngine;

namespace Graph
{
    public record UniqueYValueSerie(double Value, Color Color, string Label) : ISerie, IYValues
    {
        public double[] YValues => new[]
        {
            Value
        };
    }
}
