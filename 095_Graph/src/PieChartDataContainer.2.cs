/*
 * Holds pie chart options and slice data for a scene object. SetData pairs each value with the
 * material at the same position and with its index. It then publishes the new array through the
 * reactive Data property, so listeners can redraw.
 */
using UnityEngine;
using UniRx;

namespace Graph
{
    public class PieChartDataContainer : MonoBehaviour
    {
        [Header("Options")]
        [SerializeField]
        private bool _labelsInPercent;

        public IReadOnlyReactiveProperty<PieChartSerieModel[]> Data => _data;
        public bool IsLabelsInPercent => _labelsInPercent;

        private readonly ReactiveProperty<PieChartSerieModel[]> _data = new ReactiveProperty<PieChartSerieModel[]>();

        public void SetData(double[] data, Material[] materials)
        {
            _data.Value = GenerateModels(data, materials);
        }

        private PieChartSerieModel[] GenerateModels(double[] data, Material[] materials)
        {
            var models = new System.Collections.Generic.List<PieChartSerieModel>();
            
            // The loop runs over data, so materials needs at least as many entries as data.
            for (var iModel = 0; iModel < data.Length; iModel++)
            {
                models.Add(new PieChartSerieModel(data[iModel], materials[iModel], iModel));
            }

            return models.ToArray();
        }
    }
}
