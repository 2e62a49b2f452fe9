/*
 * Model contract exposing the flag that DisplayDeleteButtonView returns from ShouldDisplay.
 */
namespace MVVM.Interfaces
{
    public interface IDisplayDeleteButton
    {
        bool DisplayDeleteButton { get; }
    }
}
