/*
 * Exposes a read-only opacity as a float value to callers.
 */
namespace Tools.Interfaces
{
    public interface IOpacity
    {
        float Opacity { get; }
    }
}
