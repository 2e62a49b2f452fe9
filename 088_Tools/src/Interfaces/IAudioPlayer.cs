/*
 * Lets callers ask whether the implementer is currently playing audio.
 */
namespace Tools.Interfaces
{
    public interface IAudioPlayer
    {
        bool IsPlayingAudio { get; }
    }
}
