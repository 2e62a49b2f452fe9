/*
 * Numeric series that pairs caller-supplied x and y arrays with a colour and a label.
 */
using UnityEngine;

namespace Graph
{
    public record DoubleSerie(
        double[] XValues,
        double[] YValues,
        Color Color,
        string Label) : ISerie, IXValues, IYValues
    {
    }
}
