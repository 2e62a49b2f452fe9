/*
 * Exposes playable audio through a property named SentenceAudio.
 */
using Tools;

namespace Tools.Interfaces
{
    public interface ISentenceAudio
    {
        IPlayableAudio SentenceAudio { get; }
    }
}
