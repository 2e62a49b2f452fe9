/*
 * One pie slice: its value, its material and its position among the slices.
 */
using Tools.Interfaces;
using UnityEngine;

namespace Graph
{
    public record PieChartSerieModel(
        double Value,
        Material Material,
        int Index) : IIndex
    {
    }
}
