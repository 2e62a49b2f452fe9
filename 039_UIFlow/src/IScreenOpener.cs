/*
 * Lets other code trigger a component's screen opening without knowing its concrete type.
 */
namespace UIFlow
{
    public interface IScreenOpener
    {
        void OpenScreen();
    }
}
