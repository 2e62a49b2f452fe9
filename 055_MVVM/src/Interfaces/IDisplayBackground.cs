/*
 * Tells DisplayBackgroundView whether its game object should stay active.
 */
namespace MVVM.Interfaces
{
  public interface IDisplayBackground
  {
    bool DisplayBackground { get; }
  }
}
