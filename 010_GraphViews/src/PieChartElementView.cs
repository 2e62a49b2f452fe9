/*
 * Draws one pie slice as a UI graphic and narrows pointer hits to it. Its sibling position picks
 * which entry of PieChartDataContainer's Data it represents. On each emission it takes that
 * entry's material, computes start and arc angles in degrees from the values, and marks itself
 * dirty so OnPopulateMesh rebuilds the arc. Raycast reuses the same angles to test hits.
 */
using Tools;
using Tools.Interfaces;
using UITools;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UniRx;

namespace Graph.Views
{
    public class PieChartElementView : MaskableGraphic, IIndex
    {
        #region Fields
        const int Segments = 64;

        PieChartDataContainer _data;
        RectTransform _rectTransform;

        float _startAngle;
        float _arcAngle;

        /// <summary>
        /// Exposed through IIndex; reordering children in the hierarchy changes which data entry
        /// this slice shows.
        /// </summary>
        public int Index => transform.GetSiblingIndex();
        internal float StartAngle => _startAngle;
        internal float ArcAngle => _arcAngle;
        #endregion Fields


        #region Unity
        protected override void Awake()
        {
            base.Awake();

            _data = GetComponentInParent<PieChartDataContainer>();
            _rectTransform = GetComponent<RectTransform>();
        }


        protected override void Start()
        {
            base.Start();

            // Without a container there is no subscription, so the slice keeps zero angles and
            // draws nothing.
            if (_data == null)
            {
                return;
            }
            _data.Data.Subscribe(RefreshView).AddTo(gameObject);
        }


        public override bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!base.Raycast(sp, eventCamera))
            {
                return false;
            }

            // Beyond the checks in base.Raycast, a hit must fall within this slice's angular
            // range; distance from the center is not tested.
            return IsInsideArc(sp, eventCamera);
        }
        #endregion Unity


        #region Graphics
        bool IsInsideArc(Vector2 position, Camera eventCamera)
        {
            Vector2 localPoint;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(_rectTransform, position, eventCamera, out localPoint))
            {
                // Converts atan2's counterclockwise-from-right angle into degrees clockwise from
                // the top. Straight up gives 450 − 90 = 360, which wraps to 0. Right gives 90, and
                // down gives 540, which wraps to 180.
                float angle = Mathf.Atan2(localPoint.y, localPoint.x);
                angle *= Mathf.Rad2Deg;
                angle = 360 - angle + 90;
                angle %= 360;

                if (angle >= StartAngle && angle <= StartAngle + ArcAngle)
                {
                    return true;
                }
            }

            return false;
        }


        void RefreshView(PieChartSerieModel[] data)
        {
            if (!ShouldShow(data))
            {
                // A zero arc makes OnPopulateMesh clear the mesh and draw nothing.
                _startAngle = 0f;
                _arcAngle = 0f;
                SetAllDirty();
                return;
            }

            m_Material = data[Index].Material;
            (var start, var arc) = GetAngles(data);
            _startAngle = start;
            _arcAngle = arc;
            SetAllDirty();
        }


        (float start, float arc) GetAngles(PieChartSerieModel[] data)
        {
            if (data.IsNullOrEmpty())
            {
                return (0f, 0f);
            }

            double total = 0;
            double current = 0;

            for (int i = 0; i < data.Length; i++)
            {
                total += data[i].Value;
                // Summing only earlier slices makes current the point where this slice starts;
                // values {1, 2, 1} with Index 1 give a start of 90° and an arc of 180°.
                if (i < Index)
                {
                    current += data[i].Value;
                }
            }

            return ((float)(360 * current / total), (float)(360 * data[Index].Value / total));
        }


        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();

            if (_arcAngle == 0)
            {
                return;
            }

            // The arc is centered on the local origin, with a radius of half the rect width.
            vh.AddArc(color, Vector2.zero, _startAngle, _arcAngle, _rectTransform.rect.width / 2, true, Segments);
        }
        #endregion Graphics


        #region Private Methods
        bool ShouldShow(PieChartSerieModel[] data)
        {
            if (data.IsNullOrEmpty())
            {
                return false;
            }

            return Index < data.Length;
        }
        #endregion Private Methods
    }
}
