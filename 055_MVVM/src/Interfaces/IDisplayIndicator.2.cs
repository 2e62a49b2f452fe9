/*
 * Model contract exposing the flag that DisplayIndicatorView returns from ShouldDisplay.
 */
namespace MVVM.Interfaces
{
    public interface IDisplayIndicator
    {
        bool DisplayIndicator { get; }
    }
}
