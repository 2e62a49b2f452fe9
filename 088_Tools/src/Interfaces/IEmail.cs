/*
 * Exposes a read-only email address string to callers.
 */
namespace Tools.Interfaces
{
    public interface IEmail
    {
        string Email { get; }
    }
}
