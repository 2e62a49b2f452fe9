/*
 * Names the four screen-axis directions a virtual controller can report.
 */
using UnityEngine;

namespace MobileController
{
    public enum AxialDirection
    {
        Up,
        Down,
        Left,
        Right
    }
}
