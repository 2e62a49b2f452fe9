/*
 * Display data that every series carries: the label and colour used when it is drawn.
 */
using UnityEngine;

namespace Graph
{
    public interface ISerie
    {
        public string Label { get; }
        public Color Color { get; }
    }
}
