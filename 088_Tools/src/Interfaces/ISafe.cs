/*
 * Exposes a read-only boolean flag through the IsSafe property.
 */
namespace Tools.Interfaces
{
    public interface ISafe
    {
        bool IsSafe { get; }
    }
}
