/*
 * Tells DisplayDeleteButtonView whether its game object should stay active.
 */
namespace MVVM.Interfaces
{
  public interface IDisplayDeleteButton
  {
    bool DisplayDeleteButton { get; }
  }
}
