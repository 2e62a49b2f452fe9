/*
 * Exposes a read-only meaning string to callers of this contract.
 */
namespace Tools.Interfaces
{
    public interface IMeaning
    {
        string Meaning { get; }
    }
}
