/*
 * Model contract exposing the flag that DisplayBackgroundView returns from ShouldDisplay.
 */
namespace MVVM.Interfaces
{
    public interface IDisplayBackground
    {
        bool DisplayBackground { get; }
    }
}
