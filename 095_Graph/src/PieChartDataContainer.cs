/*
 * Turns raw slice values and their materials into indexed pie models. It publishes them through a
 * reactive property, so observers of Data receive the whole array each time SetData runs. Whether
 * labels show as percentages is set in the Inspector.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Graph
{
    public class PieChartDataContainer : MonoBehaviour
    {
        private readonly ReactiveProperty<PieChartSerieModel[]> _data = new();
        public IReadOnlyReactiveProperty<PieChartSerieModel[]> Data => _data;
        [Header("Options")] 
        [SerializeField] private bool _labelsInPercent;
        public bool IsLabelsInPercent => _labelsInPercent;
        public void SetData(double[] data, Material[] materials)
        {
            _data.Value = GenerateModels(data, materials);
        }

        private PieChartSerieModel[] GenerateModels(double[] data, Material[] materials)
        {
            List<PieChartSerieModel> models = new();
            // The loop runs over data, so materials needs at least as many entries or indexing
            // throws; extra materials are ignored.
            for (int i = 0; i < data.Length; i++)
            {
                models.Add(new PieChartSerieModel(
                    data[i],
                    materials[i],
                    i));
            }

            return models.ToArray();
        }
    }
}
