/*
 * Holds one Axis on a Unity object so other components can observe its drawn series.
 */
using UnityEngine;
using UniRx;
namespace Graph {
public class AxisDataContainer : MonoBehaviour
{
    public IReadOnlyReactiveCollection<IDrawnSerie> DrawSeries => Axis.DrawnSeries;
    public readonly Axis Axis = new Axis();
}
}
