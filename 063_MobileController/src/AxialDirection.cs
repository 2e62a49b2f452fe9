/*
 * Four axis-aligned directions, turned into unit vectors by Extensions.ToVector2.
 */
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
