/*
 * At Start, pushes the values and materials set in the Inspector into the PieChartDataContainer on
 * the same object, which must be present.
 */
using UnityEngine;

namespace Graph
{
    public class PieChartDataSetter : MonoBehaviour
    {
        [SerializeField] private double[] _data;
        [SerializeField] private Material[] _materials;

        private void Start()
        {
            var container = GetComponent<PieChartDataContainer>();
            container.SetData(_data, _materials);
        }
    }
}
