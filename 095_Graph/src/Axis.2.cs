/*
 * Builds the ordered list of series drawn on one chart axis. Each public plotting call wraps its
 * values in a data serie, wraps that in a line chart serie with a thickness, and hands it to
 * AddSerie for placement. Because the collection is reactive, observers of DrawnSeries get add,
 * replace and reset events as series change.
 */
using System;
using UnityEngine;
using UniRx;

namespace Graph
{
    public class Axis
    {
        #region Reactive props
        private readonly ReactiveCollection<IDrawnSerie> _drawnSeries = new ReactiveCollection<IDrawnSerie>();
        public IReadOnlyReactiveCollection<IDrawnSerie> DrawnSeries => _drawnSeries;
        #endregion

        #region PublicMethods
        public void Clear()
        {
            _drawnSeries.Clear();
        }
        
        public void LineChart(DateTime[] dates, double[] yValues, Color color, float thickness = 10f, int index = -1, string label = "")
        {
            var serie = new TimeSerie(dates, yValues, color, label);
            var drawm = new LineChartSerie(serie, thickness);
            AddSerie(drawm, index);
        }
        
        public void LineChart(double[] x, double[] yValues, Color color, float thickness = 10f, int index = -1, string label = "")
        {
            var serie = new DoubleSerie(x, yValues, color, label);
            var drawm = new LineChartSerie(serie, thickness);
            AddSerie(drawm, index);
        }
        
        public void HLine(double value, Color color, float thickness = 10f, int index = -1, string label = "")
        {
            var serie = new UniqueYValueSerie(value, color, label);
            var drawm = new LineChartSerie(serie, thickness);
            AddSerie(drawm, index);
        }
        #endregion
        
        #region PrivateMethods
        /// <summary>
        /// Places a serie by slot. An index of -1 appends it, and an existing slot is replaced. A
        /// slot past the end is reached by padding with nulls, so readers of DrawnSeries may meet
        /// null entries.
        /// </summary>
        void AddSerie(IDrawnSerie serie, int index)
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
            
            // With two series and index 5, missingSlots is 3, so nulls fill slots 2 to 4 and the
            // serie lands at slot 5. An index equal to Count pads nothing.
            var missingSlots = index - _drawnSeries.Count;
            for (var i = 0; i < missingSlots; i++)
            {
                _drawnSeries.Add(null);
            }
            _drawnSeries.Add(serie);

        }
        #endregion
    }
}
