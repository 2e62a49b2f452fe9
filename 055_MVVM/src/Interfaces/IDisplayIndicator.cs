/*
 * Tells DisplayIndicatorView whether its game object should stay active.
 */
namespace MVVM.Interfaces
{
  public interface IDisplayIndicator
  {
    bool DisplayIndicator { get; }
  }
}
