/*
 * Tells DisplaySecondaryIndicatorView whether its game object should stay active.
 */
namespace MVVM.Interfaces
{
  public interface IDisplaySecondaryIndicator
  {
    bool DisplaySecondaryIndicator { get; }
  }
}
