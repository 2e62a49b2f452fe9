/*
 * Holds a 2D facing direction as a reactive vector, plus moving and spinning flags, so sibling and
 * child components can subscribe to changes. Awake applies the inspector's initial direction, and
 * other components then call the setters. The enum direction is always derived from the stored
 * vector.
 */
using UnityEngine;
using UniRx;


namespace Tools2D.Direction
{
    public enum Direction2D
    {
        Up,
        Down,
        Left,
        Right,
    }

    public class DirectionDataContainer : MonoBehaviour     
    {
        /// <summary>
        /// Stores the last non-zero direction vector. It starts at zero, which reads as Down until
        /// Awake runs.
        /// </summary>
        private readonly ReactiveProperty<Vector2> _movement = new();

        private readonly ReactiveProperty<bool> _isMoving = new();

        private readonly ReactiveProperty<bool> _isSpinning = new();

        [SerializeField]
        private Direction2D _initDirection = Direction2D.Up;

        public IReadOnlyReactiveProperty<Vector2> MovementProperty => _movement;

        public IReadOnlyReactiveProperty<Direction2D> DirectionProperty => _movement.Select(mov => mov.ToDirection()).ToReactiveProperty();

        public IReadOnlyReactiveProperty<bool> IsMoving => _isMoving;

        public IReadOnlyReactiveProperty<bool> IsSpinning => _isSpinning;

        public Direction2D CurrentDirection => _movement.Value.ToDirection();

        public Direction2D InitDirection => _initDirection;

        private void Awake()
        {
            SetDirection(_initDirection);
        }

        public void SetDirection(Vector2 direction)
        {
            // A zero vector is ignored, so the last facing survives a zero input.
            if (direction == Vector2.zero)
                return;

            _movement.Value = direction;
        }

        public void SetIsMoving(bool isMoving) => _isMoving.Value = isMoving;

        public void SetIsSpinning(bool isSpinning) => _isSpinning.Value = isSpinning;

        public void SetDirection(Direction2D direction) => SetDirection(direction.ToVector2());

    }
}
