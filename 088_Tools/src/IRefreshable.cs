/*
 * Single-method contract that lets callers ask an object to refresh itself.
 */
namespace Tools
{
    public interface IRefreshable
    {
        void Refresh();
    }
}
