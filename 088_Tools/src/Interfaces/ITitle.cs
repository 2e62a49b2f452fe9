/*
 * Exposes a read-only title string to callers of this contract.
 */
namespace Tools.Interfaces
{
    public interface ITitle
    {
        string Title { get; }
    }
}
