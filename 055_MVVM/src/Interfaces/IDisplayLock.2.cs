/*
 * Model contract exposing the flag LockRelatedSwitcherView uses to pick between two objects.
 */
namespace MVVM.Interfaces
{
    public interface IDisplayLock
    {
        bool DisplayLock { get; }
    }
}
