/*
 * Single-method contract for objects whose work can be cancelled.
 */
namespace Tools.Interfaces
{
    public interface ICancelable
    {
        void Cancel();
    }
}
