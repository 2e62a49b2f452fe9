/*
 * Exposes a read-only text string to callers of this contract.
 */
namespace Tools.Interfaces
{
    public interface IText
    {
        string Text { get; }
    }
}
