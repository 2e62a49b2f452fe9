/*
 * Exposes a read-only integer score to callers of this contract.
 */
namespace Tools.Interfaces
{
    public interface IScore
    {
        int Score { get; }
    }
}
