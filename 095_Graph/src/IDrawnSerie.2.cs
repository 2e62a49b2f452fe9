/*
 * Contract for a series prepared for drawing, exposing its underlying data serie.
 */
using UnityEngine;

namespace Graph
{
    public interface IDrawnSerie
    {
        ISerie Serie { get; }
    }
}
