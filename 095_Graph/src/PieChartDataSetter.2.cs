/*
 * At Start, pushes the values and materials set in the Inspector into the linked pie chart
 * container.
 */
using UnityEngine;

namespace Graph
{
    public class PieChartDataSetter : MonoBehaviour
    {
        [SerializeField] double[] _data = null;
        [SerializeField] Material[] _materials = null;

        [SerializeField] PieChartDataContainer _pieChartContainer = null;

        void Start()
        {
            _pieChartContainer.SetData(_data, _materials);

        }
    }
}
