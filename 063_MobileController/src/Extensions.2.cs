/*
 * Converts an AxialDirection to its unit Vector2 and tests whether a vector points along that
 * direction's sign on its axis.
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
                default:
                    // Values outside the four named members yield zero, which makes
                    // HasSameDirection return false.
                    return Vector2.zero;
            }
        }

        public static bool HasSameDirection(this AxialDirection direction, Vector2 vectorDirection)
        {
            var rightDirectionVector = ToVector2(direction);

            // Only the component on the direction's own axis is checked; for example Up with
            // (−0.2, 0.5) is true, while Up with (1, 0) is false.
            if (rightDirectionVector.x > 0 && (vectorDirection.x > 0))
            {
                return true;
            }
            if (rightDirectionVector.y > 0 && (vectorDirection.y > 0))
            {
                return true;
            }
            if (rightDirectionVector.x < 0 && (vectorDirection.x < 0))
            {
                return true;
            }
            if (rightDirectionVector.y < 0 && (vectorDirection.y < 0))
            {
                return true;
            }

            return false;
        }
    }
}
