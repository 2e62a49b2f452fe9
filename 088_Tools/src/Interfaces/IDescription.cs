/*
 * Exposes a read-only description string to callers.
 */
namespace Tools.Interfaces
{
    public interface IDescription
    {
        string Description { get; }
    }
}
