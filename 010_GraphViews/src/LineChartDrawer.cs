/*
 * Draws line series as a UI graphic inside the rect, taking them from the AxisDataContainer found
 * on this object or its parents. Adding, removing, replacing or resetting entries in DrawSeries
 * only marks the graphic dirty, and Unity's rebuild then calls OnPopulateMesh. That pass first
 * recomputes the X and Y limits shared across all series in DrawSeries. It then checks each
 * LineChartSerie's arrays and converts its points into the rect using those limits. The limit
 * fields are the state that links these steps, so they must be refreshed before any point is
 * converted.
 */
using System.Linq;
using Tools;
using UnityEngine;
using UnityEngine.UI;
using UITools;
using UniRx;

namespace Graph.Views
{
    public class LineChartDrawer : MaskableGraphic
    {
        #region Fields
        /// <summary>
        /// Found once in Awake; its DrawSeries collection is both the source of change
        /// notifications and the list that gets drawn.
        /// </summary>
        AxisDataContainer _axis;
        /// <summary>
        /// Data bounds shared by every series in one mesh pass, so all series are drawn on the same
        /// scale.
        /// </summary>
        double _xMin, _xMax;
        double _yMin, _yMax;
        #endregion Fields


        #region Unity
        protected override void Awake()
        {
            base.Awake();
            _axis = GetComponentInParent<AxisDataContainer>();
        }


        protected override void Start()
        {
            base.Start();

            // Without a container nothing is subscribed, so series changes never mark this graphic
            // dirty.
            if (_axis == null)
            {
                return;
            }

            // Count changes, including the current count at subscription, are throttled to end of
            // frame so several adds or removes in one frame cause one rebuild; each subscription
            // ends with the GameObject.
            _axis.DrawSeries
                .ObserveCountChanged(true)
                .ThrottleFrame(0, FrameCountType.EndOfFrame)
                .Subscribe(_ => OnSeriesChanged())
                .AddTo(gameObject);

            _axis.DrawSeries
                .ObserveReset()
                .Subscribe(_ => OnSeriesReset())
                .AddTo(gameObject);

            // Replacing an entry leaves the count unchanged, so it needs its own stream to trigger
            // a redraw.
            _axis.DrawSeries
                .ObserveReplace()
                .Subscribe(_ => OnSeriesChanged())
                .AddTo(gameObject);
        }
        #endregion Unity


        #region Events
        void OnSeriesChanged()
        {
            SetAllDirty();
        }


        void OnSeriesReset()
        {
            SetAllDirty();
        }
        #endregion Events


        #region View
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();

            // Must run before drawing: CheckSerieIntegrity and ConvertPointToLocalSpace both read
            // the limits it writes.
            RefreshAxisLimits();

            foreach (var d in _axis.DrawSeries)
            {
                // Only line series are drawn here, although every series exposing values
                // contributed to the limits.
                if (d is LineChartSerie lineChart)
                {
                    DrawSerie(vh, lineChart);
                }
            }
        }
        #endregion View


        #region Draw
        void RefreshAxisLimits()
        {
            // Starting from opposite infinities lets the first series' min and max replace them.
            _xMin = double.PositiveInfinity;
            _yMin = double.PositiveInfinity;
            _xMax = double.NegativeInfinity;
            _yMax = double.NegativeInfinity;

            bool hasInfX = false;
            bool hasInfY = false;

            if (_axis.DrawSeries != null)
            {
                foreach (var d in _axis.DrawSeries)
                {
                    if (d.Serie is IXValues x && !x.XValues.IsNullOrEmpty())
                    {
                        var min = x.XValues.Min();
                        var max = x.XValues.Max();

                        if (min < _xMin)
                        {
                            _xMin = min;
                        }

                        if (max > _xMax)
                        {
                            _xMax = max;
                        }
                        hasInfX = true;
                    }

                    if (d.Serie is IYValues y && !y.YValues.IsNullOrEmpty())
                    {
                        var min = y.YValues.Min();
                        var max = y.YValues.Max();

                        if (min < _yMin)
                        {
                            _yMin = min;
                        }

                        if (max > _yMax)
                        {
                            _yMax = max;
                        }
                        hasInfY = true;
                    }
                }
            }

            // Change boundaries if we don't have limits
            if (!hasInfY)
            {
                // Falling back to 0..1 keeps the divisions in ConvertPointToLocalSpace finite
                // instead of working on infinities.
                _yMax = 1;
                _yMin = 0;
            }

            if (!hasInfX)
            {
                _xMin = 0;
                _xMax = 1;
            }

            // Extend the boundaries a little
            if (_yMax == _yMin)
            {
                // A zero span would divide by zero when converting points; e.g. every Y equal to 3
                // gives a range of 2.5..3.5, and the line sits at mid-height.
                _yMax += 0.5;
                _yMin -= 0.5;
            }

            if (_xMin == _xMax)
            {
                _xMax += 0.5;
                _xMin -= 0.5;
            }
        }


        void DrawSerie(VertexHelper vh, LineChartSerie lineChart)
        {
            var serie = lineChart.Serie;
            var x = (serie as IXValues)?.XValues;
            var y = (serie as IYValues)?.YValues;

            // x and y are replaced by the checked or synthesized arrays; a failed check skips only
            // this series.
            if (!CheckSerieIntegrity(x, y, out x, out y))
            {
                return;
            }

            DrawSerie(vh, serie.Color, x, y, lineChart.Thickness);
        }


        /// <summary>
        /// Check the serie integrity, meaning that for x in n elements y should have n elements, if one of the serie is null then
        /// we duplicate the other serie for both elements of limit.
        /// </summary>
        /// <returns>true if the integrity is well kept</returns>
        bool CheckSerieIntegrity(double[] x, double[] y, out double[] newX, out double[] newY)
        {
            // The inputs are passed through unchanged when both arrays are present.
            newX = x;
            newY = y;
            if (x.IsNullOrEmpty() && y.IsNullOrEmpty())
            {
                return false;
            }
            else if (y == null)
            {
                // A single X with no Y becomes a vertical line: x = {4} yields points (4, _yMin)
                // and (4, _yMax), spanning the whole current Y range.
                if (x.Length == 1)
                {
                    newY = new double[2] { _yMin, _yMax };
                    newX = new double[2] { x[0], x[0] };
                }
                else
                {
                    return false;
                }
            }
            else if (x == null)
            {
                // Likewise, a single Y with no X becomes a horizontal line across the full X
                // range.
                if (y.Length == 1)
                {
                    newY = new double[2] { y[0], y[0] };
                    newX = new double[2] { _xMin, _xMax };
                }
                else
                {
                    return false;
                }
            }

            // Also rejects the case where one array is empty and the other is not.
            if (newX.Length != newY.Length)
            {
                return false;
            }

            return true;
        }


        void DrawSerie(VertexHelper vh, Color color, double[] xValues, double[] yValues, float thickness)
        {
            int n = xValues.Length;
            Vector2[] points = new Vector2[n];
            // Points are ordered by ascending X so the polyline runs left to right whatever the
            // input order; OrderBy is stable, so equal X values keep their input order.
            var orderedIndex = Enumerable.Range(0, n).OrderBy(i => xValues[i]).ToArray();

            for (int i = 0; i < n; i++)
            {
                var index = orderedIndex[i];
                points[i] = ConvertPointToLocalSpace(xValues[index], yValues[index]);
            }
            vh.DrawSegments(color, points, thickness, true);
        }


        Vector2 ConvertPointToLocalSpace(double x, double y)
        {
            float width = rectTransform.rect.width;
            float height = rectTransform.rect.height;
            // Normalizes to 0..1, then shifts by the pivot so the result is relative to the pivot:
            // with width 200 and pivot 0.5, _xMin maps to -100 and _xMax to +100.
            var localX = width * ((x - _xMin) / (_xMax - _xMin) - rectTransform.pivot.x);
            var localY = height * ((y - _yMin) / (_yMax - _yMin) - rectTransform.pivot.y);
            return new Vector2((float)localX, (float)localY);
        }
        #endregion Draw
    }
}
