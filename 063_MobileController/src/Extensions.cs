/*
 * Helpers that map AxialDirection to unit vectors and test whether a vector points at least partly
 * along a given direction.
 */
using UnityEngine;

namespace MobileController
{
    public static class Extensions
    {
        public static Vector2 ToVector2(this AxialDirection direction)
        {
            switch (direction)
            {
                case AxialDirection.Up:
                    return Vector2.up;
                case AxialDirection.Down:
                    return Vector2.down;
                case AxialDirection.Right:
                    return Vector2.right;
                case AxialDirection.Left:
                    return Vector2.left;
            }

            // Any value outside the four named members yields the zero vector.
            return Vector2.zero;
        }

        public static bool HasSameDirection(this AxialDirection direction, Vector2 vectorDirection)
        {
            Vector2 dir = direction.ToVector2();

            // True when the vector's component on the direction's axis has the same sign; the
            // other axis is ignored. So (1, 1) matches both Up and Right, and a zero component
            // never matches.
            if (dir.x > 0.0f && vectorDirection.x > 0.0f)
                return true;

            if (dir.y > 0.0f && vectorDirection.y > 0.0f)
                return true;

            if (dir.x < 0.0f && vectorDirection.x < 0.0f)
                return true;

            if (dir.y < 0.0f && vectorDirection.y < 0.0f)
                return true;

            return false;
        }
    }
}
