/*
 * Places and fills the text label for one pie slice. The slice index comes from the nearest IIndex
 * in the parents, and values come from PieChartDataContainer's Data stream. On each emission it
 * computes the slice's fraction and the cumulative fraction through it, then positions the label
 * at the slice's angular middle. It shows either a percentage or the raw value, and blanks the
 * text for missing or too-small slices.
 */
using TextTools;
using Tools;
using Tools.Interfaces;
using UnityEngine;
using UniRx;

namespace Graph.Views
{
    public class PieChartElementLabelView : BasicText
    {
        #region Fields
        /// <summary>
        /// Read once in Start, so later changes to the container's setting are not picked up.
        /// </summary>
        bool _showPrc;
        [SerializeField]
        float _prcMinToDisplay = 0.02f;
        protected RectTransform _parentRect;
        IIndex _index;
        #endregion Fields


        #region Unity
        protected override void Awake()
        {
            base.Awake();
            _parentRect = transform.parent.GetComponent<RectTransform>();
            _index = GetComponentInParent<IIndex>();
        }


        void Start()
        {
            var container = GetComponentInParent<PieChartDataContainer>();
            _showPrc = container.IsLabelsInPercent;
            // Data is handled only after one frame passes without another emission, so bursts of
            // updates cause a single relayout.
            container.Data
                .ThrottleFrame(1, FrameCountType.Update)
                .Subscribe(OnDataChanged)
                .AddTo(gameObject);
        }
        #endregion Unity


        #region Events
        void OnDataChanged(PieChartSerieModel[] data)
        {
            if (!HasData(data))
            {
                SetText("");
                return;
            }

            var (prc, cumulatedPrc) = GetPercent(data);

            if (ShouldDisplayText(prc))
            {
                SetLocalPosition(GetTextPosition((float)prc, (float)cumulatedPrc));
                // Percent text uses one decimal: a prc of 0.256 shows "25.6%".
                SetText(_showPrc ? (100 * prc).ToString("0.0") + "%" : data[_index.Index].Value.ToCultureString());
            }
            else
            {
                SetText("");
            }
        }


        bool HasData(PieChartSerieModel[] data)
        {
            if (data.IsNullOrEmpty())
            {
                return false;
            }

            // An index past the end means this slice has no entry, so the label is cleared.
            return _index.Index < data.Length;
        }
        #endregion Events


        #region Private Methods
        (double prc, double cumulatedPrc) GetPercent(PieChartSerieModel[] data)
        {
            double total = 0;
            double current = 0;

            for (int i = 0; i < data.Length; i++)
            {
                total += data[i].Value;
                // Including this slice makes cumulatedPrc the point where the slice ends; values
                // {1, 2, 1} with index 1 give prc 0.5 and cumulatedPrc 0.75.
                if (i <= _index.Index)
                {
                    current += data[i].Value;
                }
            }

            return (data[_index.Index].Value / total, current / total);
        }


        Vector2 GetTextPosition(float prc, float cumulatedPrc)
        {
            // A slice filling the whole pie has no middle direction, so its label goes to the
            // center.
            if (prc.IsAlmostEqualTo(1f))
            {
                return Vector2.zero;
            }
            var distance = GetDistanceFromCenter(prc, cumulatedPrc);

            // Angle of the slice midpoint, turned so it runs clockwise from the top. With
            // cumulatedPrc 0.75 and prc 0.5, the midpoint is half a turn, and theta = π/2 − π
            // points straight down.
            var theta = 2 * Mathf.PI * (cumulatedPrc - prc / 2);
            theta = Mathf.PI / 2 - theta;
            var x = distance * Mathf.Cos(theta);
            var y = distance * Mathf.Sin(theta);
            return new Vector2(x, y);
        }


        /// <summary>
        /// Get the distance between the text and the center of the pie chart, could be constant or depend on something else
        /// </summary>
        float GetDistanceFromCenter(float prc, float cumulatedPrc)
        {
            // Thin slices push the label further out; with a parent width of 200, the distance is
            // 80 instead of 50.
            if (prc < 0.1f)
            {
                return _parentRect.rect.width / 2.5f;
            }
            return _parentRect.rect.width / 4;
        }


        bool ShouldDisplayText(double prc)
        {
            // Keeps empty slices hidden even if the serialized minimum is set to zero or below.
            if (prc == 0)
            {
                return false;
            }

            return prc >= _prcMinToDisplay;
        }
        #endregion Private Methods
    }
}
