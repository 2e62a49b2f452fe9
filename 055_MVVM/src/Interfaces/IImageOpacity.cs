/*
 * Supplies the CanvasGroup alpha that ImageOpacityView applies.
 */
namespace MVVM.Interfaces
{
  public interface IImageOpacity
  {
    float ImageOpacity { get; }
  }
}
