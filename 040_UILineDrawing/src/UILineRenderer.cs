using System;
using System.Collections;
using System.Linq;
using UITools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace UILineDrawing
{
    [RequireComponent(typeof(CanvasRenderer))]
    public class UILineRenderer : Graphic
    {
        [SerializeField] private Color _color;
        [SerializeField] private float _thickness = 10f;

        // all the points that should be drawn as lines
        private readonly ReactiveCollection<Vector2> _drawablePoints = new ReactiveCollection<Vector2>();

        // reference to this renderer's own rect transform (where the frame/line is rendered)
        private RectTransform _rect;

        // auxiliary property to cache the rect transform reference
        private RectTransform Rect => _rect ??= GetComponent<RectTransform>();

        protected override void Awake()
        {
            // BatchFrame groups all count changes in one frame into a single mesh rebuild. Clear
            // changes the count too, so it also triggers a rebuild.
            _drawablePoints.ObserveCountChanged()
                .BatchFrame()
                .Subscribe(_ => Refresh())
                .AddTo(gameObject);

            base.Awake();
        }

        // clears the entire line currently being drawn
        public void Clear()
        {
            _drawablePoints.Clear();
        }

        // adds a point given in local coordinates of this renderer's rect transform
        private void AddPoint(Vector2 point)
        {
            _drawablePoints.Add(point);
        }

        // public facade of AddPoint method that receives a point in the screen coordinates
        public void AddScreenPoint(Vector2 wordPoint)
        {
            AddPoint(ConvertToLocalPosition(wordPoint));
        }

        // facade of the method that connects 2 positions, while receiving them as RectTransforms
        // usually UI elements (e.g. a button)
        public void DrawLine(RectTransform r1, RectTransform r2, float animationDurationSec = 0f, int nPoints = 29) =>
            DrawLine(r1.position, r2.position, animationDurationSec, nPoints);

        // draws a line connecting the 2 given positions (usually UI elements)
        // if wanted, the line drawing goes (animated) from departure to arrival with
        // a custom number of points and the specified animation time
        public void DrawLine(Vector2 departure, Vector2 arrival, float animationDurationSec = 0f, int nPoints = 29)
        {
            departure = ConvertToLocalPosition(departure);
            arrival = ConvertToLocalPosition(arrival);
            // With no duration, both points are added at once.
            if (animationDurationSec > 0f)
                StartCoroutine(DrawAnimationRoutine(departure, arrival, animationDurationSec, nPoints));
            else
            {
                _drawablePoints.Add(departure);
                _drawablePoints.Add(arrival);
            }
        }

        // implementation of the animation routine used in the line drawing
        private IEnumerator DrawAnimationRoutine(Vector2 departure, Vector2 arrival, float animationDurationSec, int nPoints)
        {
            // Example: departure (0,0), arrival (29,0), nPoints 29 gives a step of (1,0). The
            // points 0 through 28 are added one per wait, then (29,0), so 30 points in all.
            var direction = (arrival - departure).normalized;
            var pointStepDistance = direction * (arrival - departure).magnitude / nPoints;
            // Each point waits duration/nPoints seconds, so the whole line takes about the given
            // duration.
            var wait = new WaitForSeconds(animationDurationSec / nPoints);
            for (int i = 0; i < nPoints; i++)
            {
                _drawablePoints.Add(departure + i * pointStepDistance);
                yield return wait;
            }

            _drawablePoints.Add(arrival);
        }

        // resets vertices to rebuild mesh info
        private void Refresh()
        {
            SetVerticesDirty();
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            // Draws the points from a snapshot array taken when the mesh is rebuilt.
            vh.DrawSegments(_color, _drawablePoints.ToArray(), _thickness, true);
        }

        // converts the given position in screen coordinates to a
        // local position with respect to the local ui's rect transform
        private Vector2 ConvertToLocalPosition(Vector2 wordPosition)
        {
            // A null camera treats the point as screen-space overlay coordinates. The success
            // result is ignored, so the local point is used as computed.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(Rect, wordPosition, null, out var position);
            return new Vector2(position.x, position.y);
        }
    }
}
