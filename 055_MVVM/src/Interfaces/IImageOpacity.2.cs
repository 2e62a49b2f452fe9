/*
 * Model contract exposing the alpha that ImageOpacityView writes to a CanvasGroup.
 */
namespace MVVM.Interfaces
{
    public interface IImageOpacity
    {
        float ImageOpacity { get; }
    }
}
