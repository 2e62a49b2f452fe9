/*
 * Gives access to a sentence's audio as an IPlayableAudio.
 */
using JetBrains.Annotations;

namespace Tools.Interfaces
{
	[Injected]
	public interface ISentenceAudio
	{
		IPlayableAudio SentenceAudio { get; }
	}
}
