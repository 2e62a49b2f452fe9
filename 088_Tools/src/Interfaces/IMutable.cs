/*
 * Mute and Unmute switch the state, and IsMute reports the current one.
 */
namespace Tools.Interfaces
{
    public interface IMutable
    {
        bool IsMute { get; }
        void Mute();
        void Unmute();
    }
}
