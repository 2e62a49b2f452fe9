/*
 * Describes disposable audio located by folder, file name and address; a null or empty file name
 * means no audio is defined.
 */
using System;

namespace Tools.Interfaces
{
    public interface IAudioFromResource : IDisposable
    {
        string AudioFolder { get; }
        string AudioFileName { get; }
        string AudioFileAddress { get; }

        bool IsAudioBeingPlayed();

        bool HasNoDefinedAudioResource => string.IsNullOrEmpty(AudioFileName);
    }
}
