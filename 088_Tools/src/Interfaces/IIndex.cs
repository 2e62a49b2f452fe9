/*
 * Exposes a read-only integer index to callers of this contract.
 */
namespace Tools.Interfaces
{
    public interface IIndex
    {
        int Index { get; }
    }
}
