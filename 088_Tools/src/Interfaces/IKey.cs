/*
 * Exposes a read-only string key to callers of this contract.
 */
namespace Tools.Interfaces
{
    public interface IKey
    {
        string Key { get; }
    }
}
