/*
 * Takes a float progress value through SetValue; the range is left to implementers.
 */
namespace Tools.Interfaces
{
    public interface IProgressBar
    {
        void SetValue(float prc);
    }
}
