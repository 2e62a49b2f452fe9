/*
 * Keeps the series an axis should draw in an observable list. Each chart method wraps its data in
 * a value series, then in a line-chart entry with a thickness. AddSerie then places that entry by
 * index. Subscribers to DrawnSeries see each addition or replacement as it happens.
 */
using System;
using Tools;
using UniRx;
using UnityEngine;

namespace Graph
{
    public class Axis
    {
        private readonly ReactiveCollection<IDrawnSerie> _drawnSeries = new();
        public IReadOnlyReactiveCollection<IDrawnSerie> DrawnSeries => _drawnSeries;

        public void Clear()
        {
            _drawnSeries.Clear();
        }


        public void LineChart(DateTime[] dates, double[] yValues, Color color, float thickness = 10f, int index = -1,
            string label = "")
        {
            var serie = new LineChartSerie(new TimeSerie(dates, yValues, color, label), thickness);
            AddSerie(serie, index);
        }

        public void LineChart(double[] x, double[] yValues, Color color, float thickness = 10f, int index = -1,
            string label = "")
        {
            var serie = new LineChartSerie(new DoubleSerie(x, yValues, color, label), thickness);
            AddSerie(serie, index);
        }

        public void HLine(double value, Color color, float thickness = 10f, int index = -1, string label = "")
        {
            var serie = new LineChartSerie(new UniqueYValueSerie(value, color, label), thickness);
            AddSerie(serie, index);
        }

        /// <summary>
        /// An index of -1 appends. An index inside the list replaces that slot. A larger index
        /// first pads the list with nulls. For example, with 2 entries and index 5, three nulls
        /// fill slots 2 to 4 and the serie lands at 5. Readers of DrawnSeries must therefore
        /// tolerate null entries.
        /// </summary>
        private void AddSerie(IDrawnSerie serie, int index)
        {
            if (index == -1)
            {
                _drawnSeries.Add(serie);
                return;
            }

            if (index < _drawnSeries.Count)
            {
                _drawnSeries[index] = serie;
                return;
            }

            var n = index - _drawnSeries.Count;
            for (var i = 0; i < n; i++)
            {
                _drawnSeries.Add(null);
            }

            _drawnSeries.Add(serie);
        }
    }
}
