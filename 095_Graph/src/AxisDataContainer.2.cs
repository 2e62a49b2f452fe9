/*
 * Scene component that owns one Axis and exposes its drawn series reactively.
 */
using UnityEngine;
using UniRx;

namespace Graph
{
    public class AxisDataContainer : MonoBehaviour
    {
        public readonly Axis Axis = new Axis();

        public IReadOnlyReactiveCollection<IDrawnSerie> DrawSeries => Axis.DrawnSeries;
    }
}
