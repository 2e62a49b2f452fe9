/*
 * Exposes a read-only hint string to callers of this contract.
 */
namespace Tools.Interfaces
{
    public interface IHint
    {
        string Hint { get; }
    }
}
