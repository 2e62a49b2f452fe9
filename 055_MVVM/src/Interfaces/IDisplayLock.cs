/*
 * Chooses which of LockRelatedSwitcherView's two objects is shown.
 */
namespace MVVM.Interfaces
{
  public interface IDisplayLock
  {
    bool DisplayLock { get; }
  }
}
