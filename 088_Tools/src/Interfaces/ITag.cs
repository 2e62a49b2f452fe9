/*
 * Exposes a read-only tag string to callers of this contract.
 */
namespace Tools.Interfaces
{
    public interface ITag
    {
        string Tag { get; }
    }
}
