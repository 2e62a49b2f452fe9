/*
 * Show takes a bool flag instead of separate show and hide calls.
 */
namespace Tools.Interfaces
{
    public interface IOpenable
    {
        void Show(bool show);
    }
}
