/*
 * Extension methods that convert between the four-way enum and vectors, and answer facing
 * questions by snapping vectors to the dominant axis.
 */
using Tools;
using UnityEngine;

namespace Tools2D.Direction
{
    public static class DirectionExtensions
    {
        public static Vector2 ToVector2(this Direction2D direction) => direction switch
        {
            Direction2D.Up => Vector2.up,
            Direction2D.Down => Vector2.down,
            Direction2D.Right => Vector2.right,
            Direction2D.Left => Vector2.left,
            _ => Vector2.zero,
        };

        public static Direction2D ToDirection(this Vector3 vector) => vector.ToVector2().ToDirection();

        /// <summary>
        /// Picks the axis with the larger magnitude, so (0.3, -2) gives Down and (5, 1) gives
        /// Right. On a tie, (1, 1) gives Right and (-1, 1) gives Left, and any tie with y &lt;= 0,
        /// including zero, gives Down.
        /// </summary>
        public static Direction2D ToDirection(this Vector2 vector)
        {
            if (Mathf.Abs(vector.y) > Mathf.Abs(vector.x))
                return vector.y > 0 ? Direction2D.Up : Direction2D.Down;

            if (Mathf.Abs(vector.x) > Mathf.Abs(vector.y))
                return vector.x > 0 ? Direction2D.Right : Direction2D.Left;

            return vector switch
            {
                { y: > 0, x: > 0 } => Direction2D.Right,
                { y: > 0, x: <= 0 } => Direction2D.Left,
                _ => Direction2D.Down
            };
        }

        public static Direction2D GetOpposite(this Direction2D direction)
        {
            return direction switch
            {
                Direction2D.Up => Direction2D.Down,
                Direction2D.Down => Direction2D.Up,
                Direction2D.Left => Direction2D.Right,
                Direction2D.Right => Direction2D.Left,
            };
        }

        /// <summary>
        /// True when any non-zero axis of the enum's unit vector has the same sign as that axis of
        /// the given vector, so Up matches (3, 0.1) but Left does not match (0.5, 2).
        /// </summary>
        public static bool HasSameDirection(this Direction2D direction, Vector2 vectorDirection)
        {
            var dir = direction.ToVector2();

            if (dir.x > 0 && vectorDirection.x > 0) return true;
            if (dir.y > 0 && vectorDirection.y > 0) return true;
            if (dir.x < 0 && vectorDirection.x < 0) return true;
            if (dir.y < 0 && vectorDirection.y < 0) return true;

            return false;
        }

        /// <returns>True if the role is turned towards the direction.</returns>
        public static bool IsFacing(this Direction2D direction, Vector2 me, Vector2 other)
        {
            // Snaps the offset from me to other, so me (0, 0) and other (3, 1) read as Right.
            var dirVector = other - me;

            return dirVector.ToDirection() == direction;
        }
    }
}
