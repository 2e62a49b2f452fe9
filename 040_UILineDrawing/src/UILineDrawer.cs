using InputSystemTools;
using Tools;
using UnityEngine;

namespace UILineDrawing
{
    // make sure that the pool handler is present in the GameObject as well
    [RequireComponent(typeof(UILineRendererPoolHandler))]
    public class UILineDrawer : MonoBehaviour
    {
        // the distance threshold the pen must move before registering another point
        // this is pen-movement independent, i.e. pen speed and size don't matter
        [SerializeField] private float _drawThresholdDistance = 0.1f;

        // line renderer for the current drawing
        private UILineRenderer _lineRenderer;

        // flag to define if the "pen" is touching the screen
        private bool _penIsDown;

        // pen position coordinates
        private Vector2 _penPosition;

        // stores the pen position of the last frame the pen drew, to check the threshold distance
        // effectively not updating every frame
        private Vector2 _lastDrawPenPosition;

        // flag to register if the pen was touching at the last frame it drew
        private bool _penWasDown;

        // flag to register that the next line should start a new line (pen was down but we haven't used it for any line yet)
        // this is useful for instant line updates, when we don't wait until the pen moved far enough to start a new line
        private bool _startNewLine;

        // reference to the pool handler
        private UILineRendererPoolHandler _pool;

        // reference to the container rect transform (where drawer can start drawing)
        private RectTransform _containerRect;

        // aux property to cache the pool handler
        private UILineRendererPoolHandler Pool => _pool ??= GetComponent<UILineRendererPoolHandler>();


        private void Awake()
        {
            _containerRect = Pool.GetContainer().GetComponent<RectTransform>();
        }

        private void OnDisable()
        {
            // Lifts the pen when the drawer is disabled, so a stroke is not left marked as in
            // progress.
            if (_penIsDown)
                PutPenUp();
        }

        private void Update()
        {
            // Skips input while the component or its GameObject is inactive, so no pen state
            // changes then.
            if (!isActiveAndEnabled) return;

            // A new touch always wins over a release in the same frame, and a release only counts
            // if the pen was down.
            if (InputUtils.IsTouchDown())
                PutPenDown();
            else if (InputUtils.IsTouchUp() && _penIsDown)
            {
                PutPenUp();
                // Reads the release position so LateUpdate can finish the line exactly where the
                // pen was lifted.
                _penPosition = InputUtils.GetMouseUIPosition();
            }

            if (_penIsDown)
            {
                _penPosition = InputUtils.GetMouseUIPosition();
                // Leaving the area lifts the pen. The position was already read, so the closing
                // point of the line is the first point outside the area.
                if (!IsInsideDrawArea(_penPosition)) PutPenUp();
            }
        }

        private bool IsInsideDrawArea(Vector2 position) => _containerRect.IsScreenPointInside(position);


        /// <summary>
        /// Runs after Update so it sees this frame's settled pen state and position.
        /// </summary>
        private void LateUpdate()
        {
            // When the pen was lifted after drawing, the line gets one closing point even if the
            // pen moved less than the threshold.
            if (!_penIsDown && _penWasDown)
                FinishLine(_penPosition);
            else if (_penIsDown && IsPenFarEnough())
            {
                if (!_penWasDown)
                    StartNewLine(_penPosition);
                else
                    ContinueToDrawCurrentLine(_penPosition);
            }
            else
                return;

            _lastDrawPenPosition = _penPosition;
            _penWasDown = _penIsDown;
        }

        public void Clear()
        {
            // The pen is lifted before the lines are released.
            PutPenUp();
            Pool.ReleaseActiveElements();
        }

        /// <summary>
        /// The check is strict: with the default 0.1, a move of exactly 0.1 adds no point.
        /// </summary>
        private bool IsPenFarEnough() => Vector2.Distance(_penPosition, _lastDrawPenPosition) > _drawThresholdDistance;

        private void FinishLine(Vector2 position)
        {
            _lineRenderer.AddScreenPoint(position);
            _startNewLine = false;
        }

        private void ContinueToDrawCurrentLine(Vector2 position)
        {
            // The first segment of a stroke adds both the start point and the current point. After
            // that, each move adds one point.
            if (_startNewLine)
            {
                _lineRenderer.DrawLine(_lastDrawPenPosition, position);
                _startNewLine = false;
            }
            else
                _lineRenderer.AddScreenPoint(position);
        }

        private void StartNewLine(Vector2 position)
        {
            // Only takes a renderer from the pool and records the start. The first segment is
            // drawn on the next move that passes the threshold.
            _startNewLine = true;
            _lastDrawPenPosition = position;
            _lineRenderer = Pool.Get();
            _lineRenderer.Clear();
        }

        private void PutPenDown()
        {
            _penIsDown = true;
        }

        private void PutPenUp()
        {
            _penIsDown = false;
        }
    }
}
