/*
 * Exposes a read-only name string to callers of this contract.
 */
namespace Tools.Interfaces
{
    public interface IName
    {
        string Name { get; }
    }
}
