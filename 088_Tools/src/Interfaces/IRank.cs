/*
 * Exposes a read-only integer rank to callers of this contract.
 */
namespace Tools.Interfaces
{
    public interface IRank
    {
        int Rank { get; }
    }
}
