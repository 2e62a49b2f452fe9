/*
 * Model contract exposing the flag DisplaySecondaryIndicatorView returns from ShouldDisplay.
 */
namespace MVVM.Interfaces
{
    public interface IDisplaySecondaryIndicator
    {
        bool DisplaySecondaryIndicator { get; }
    }
}
