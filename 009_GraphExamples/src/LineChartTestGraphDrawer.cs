/*
 * Fills the attached axis with a test chart of n daily timestamps starting now, each paired with a
 * random whole value, plus a horizontal line at 50. Awake caches the container before Start calls
 * Generate, and each Generate call clears the axis first, so repeated calls replace the drawing.
 */
using Graph;
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Graph.Examples
{
    [RequireComponent(typeof(AxisDataContainer))]
    public class LineChartTestGraphDrawer : MonoBehaviour
    {
        [SerializeField]
        private Color _color;
        [SerializeField]
        private Color _hLineColor;
        [SerializeField]
        private int _n = 10;
        private AxisDataContainer _axis;

        private void Awake()
        {
            _axis = GetComponent<AxisDataContainer>();
        }

        private void Start()
        {
            Generate();
        }

        public void Generate()
        {
            // Without clearing, each call would add another chart on top of the previous one.
            _axis.Axis.Clear();
            GenerateDateTimeArray(_n);
            GenerateHLine();
        }

        private void GenerateHLine()
        {
            _axis.Axis.HLine(50
                , _hLineColor, 5);

        }

        private void GenerateDateTimeArray(int n)
        {
            _axis.Axis.LineChart(GetDateTimeArray(n), GetValueArray(n), _color, 10);
        }

        private DateTime[] GetDateTimeArray(int n)
        {
            var t = DateTime.Now;
            List<DateTime> ts = new List<DateTime>();
            for (int i = 0; i < n; i++)
            {
                // Consecutive days, so n = 3 gives now, now+1 day and now+2 days.
                ts.Add(t.AddDays(i));
            }
            return ts.ToArray();
        }

        private double[] GetValueArray(int n)
        {
            List<double> vs = new List<double>();

            for (int i = 0; i < n; i++)
            {
                // The cast truncates, so a draw of 0.537 becomes 53.
                vs.Add((int)(100 * Random.Range(0, 1f)));
            }
            return vs.ToArray();
        }
    }
}
